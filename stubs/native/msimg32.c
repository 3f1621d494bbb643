/*
 * Stand-in for the desktop's Msimg32.dll: AlphaBlend, which Tools.ShadeRectangle
 * (Intermec.Components.UI) calls to lay a translucent colour under TransparentLabel's text.
 * On this machine an HDC is what Graphics.GetHdc returns under Mono: the libgdiplus Graphics,
 * whose drawing surface is the cairo context it keeps right after its backend field. The blend
 * is done with cairo, in device coordinates as GDI does.
 */
#include <dlfcn.h>
#include <stdint.h>

typedef struct
{
    uint8_t BlendOp;
    uint8_t BlendFlags;
    uint8_t SourceConstantAlpha;
    uint8_t AlphaFormat;
} BLENDFUNCTION;

typedef struct
{
    int backend;
    void *cairo;
} Graphics;

static struct
{
    void *(*get_target)(void *);
    void (*save)(void *);
    void (*restore)(void *);
    void (*identity_matrix)(void *);
    void (*new_path)(void *);
    void (*rectangle)(void *, double, double, double, double);
    void (*clip)(void *);
    void (*translate)(void *, double, double);
    void (*scale)(void *, double, double);
    void (*set_source_surface)(void *, void *, double, double);
    void (*paint_with_alpha)(void *, double);
} cairo;

static int LoadCairo(void)
{
    static const char *names[] = { "cairo_get_target", "cairo_save", "cairo_restore", "cairo_identity_matrix",
        "cairo_new_path", "cairo_rectangle", "cairo_clip", "cairo_translate", "cairo_scale",
        "cairo_set_source_surface", "cairo_paint_with_alpha" };
    void **slots = (void **)&cairo;
    void *lib;
    unsigned i;
    if (cairo.get_target != 0)
        return 1;
    lib = dlopen("libcairo.so.2", RTLD_LAZY);
    if (lib == 0)
        return 0;
    for (i = 0; i < sizeof(names) / sizeof(names[0]); i++)
        if ((slots[i] = dlsym(lib, names[i])) == 0)
            return 0;
    return 1;
}

/* Blends the source rectangle, stretched to the destination one, with the constant alpha. */
int AlphaBlend(Graphics *hdcDest, int xDest, int yDest, int cxDest, int cyDest,
    Graphics *hdcSrc, int xSrc, int ySrc, int cxSrc, int cySrc, BLENDFUNCTION blend)
{
    void *dest;
    if (hdcDest == 0 || hdcSrc == 0 || cxSrc <= 0 || cySrc <= 0 || !LoadCairo())
        return 0;
    dest = hdcDest->cairo;
    cairo.save(dest);
    cairo.identity_matrix(dest);
    cairo.new_path(dest);
    cairo.rectangle(dest, xDest, yDest, cxDest, cyDest);
    cairo.clip(dest);
    cairo.translate(dest, xDest, yDest);
    cairo.scale(dest, (double)cxDest / cxSrc, (double)cyDest / cySrc);
    cairo.set_source_surface(dest, cairo.get_target(hdcSrc->cairo), -xSrc, -ySrc);
    cairo.paint_with_alpha(dest, blend.SourceConstantAlpha / 255.0);
    cairo.restore(dest);
    return 1;
}
