/*
 * Stand-in for the device OS's imaging.dll: the COM imaging factory (CLSID 327ABDA8-...) that
 * Intermec.Components.UI.AdvancedGraphics creates through ole32's CoCreateInstance, with the
 * methods Tools and AlphaImage call (see Imaging.cs there for the vtable order). Images are
 * decoded, scaled, rotated and drawn by libgdiplus, the library Mono's System.Drawing uses; on
 * this machine an HDC is what Graphics.GetHdc returns there, the libgdiplus Graphics itself.
 * One object serves IImage, IBitmapImage and IBasicBitmapOps.
 */
#include <dlfcn.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t cx, cy; } SIZE;
typedef struct
{
    GUID RawDataFormat;
    int32_t PixelFormat;
    uint32_t Width, Height, TileWidth, TileHeight;
    double Xdpi, Ydpi;
    uint32_t Flags;
} ImageInfo;

#define S_OK 0
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define E_INVALIDARG ((HRESULT)0x80070057)
#define E_NOTENOUGHMEMORY ((HRESULT)0x80070008)
#define CLASS_E_CLASSNOTAVAILABLE ((HRESULT)0x80040111)
#define PixelFormat32bppARGB 0x0026200A
#define UnitPixel 2

#define IMAGING_GUID(n) { 0x327ABD00 + n, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } }
static const GUID CLSID_ImagingFactory = IMAGING_GUID(0xA8);
static const GUID IID_IImagingFactory = IMAGING_GUID(0xA7);
static const GUID IID_IImage = IMAGING_GUID(0xA9);
static const GUID IID_IBitmapImage = IMAGING_GUID(0xAA);
static const GUID IID_IBasicBitmapOps = IMAGING_GUID(0xAF);
static const GUID IID_IUnknown = { 0, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IClassFactory = { 1, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

/* libgdiplus, looked up on first use */
static struct
{
    int (*LoadImageFromFile)(const uint16_t *, void **);
    int (*DisposeImage)(void *);
    int (*GetImageWidth)(void *, uint32_t *);
    int (*GetImageHeight)(void *, uint32_t *);
    int (*GetImageHorizontalResolution)(void *, float *);
    int (*GetImageVerticalResolution)(void *, float *);
    int (*GetImagePixelFormat)(void *, int32_t *);
    int (*GetImageRawFormat)(void *, GUID *);
    int (*CreateBitmapFromScan0)(int, int, int, int32_t, void *, void **);
    int (*GetImageGraphicsContext)(void *, void **);
    int (*DeleteGraphics)(void *);
    int (*DrawImageRectRectI)(void *, void *, int, int, int, int, int, int, int, int, int, void *, void *, void *);
    int (*CloneImage)(void *, void **);
    int (*ImageRotateFlip)(void *, int);
    int (*GetDC)(void *, void **);
    int (*ReleaseDC)(void *, void *);
} gdip;

static int LoadGdiplus(void)
{
    static const char *names[] = { "GdipLoadImageFromFile", "GdipDisposeImage", "GdipGetImageWidth",
        "GdipGetImageHeight", "GdipGetImageHorizontalResolution", "GdipGetImageVerticalResolution",
        "GdipGetImagePixelFormat", "GdipGetImageRawFormat", "GdipCreateBitmapFromScan0",
        "GdipGetImageGraphicsContext", "GdipDeleteGraphics", "GdipDrawImageRectRectI", "GdipCloneImage",
        "GdipImageRotateFlip", "GdipGetDC", "GdipReleaseDC" };
    void **slots = (void **)&gdip;
    void *lib;
    size_t i;
    if (gdip.LoadImageFromFile != NULL)
        return 1;
    lib = dlopen("libgdiplus.so.0", RTLD_LAZY);
    if (lib == NULL)
        return 0;
    for (i = 0; i < sizeof(names) / sizeof(names[0]); i++)
        if ((slots[i] = dlsym(lib, names[i])) == NULL)
            return 0;
    return 1;
}

static HRESULT Result(int status)
{
    return status == 0 ? S_OK : status == 3 /* OutOfMemory */ ? E_NOTENOUGHMEMORY : E_FAIL;
}

/* ---- the image object ---- */

typedef struct
{
    const void **image;   /* IImage */
    const void **bitmap;  /* IBitmapImage */
    const void **ops;     /* IBasicBitmapOps */
    int refs;
    void *gp;             /* the libgdiplus image */
} Image;

static HRESULT NewImage(void *gp, int bitmap, void **out);

#define OBJ(p, field) ((Image *)((char *)(p) - offsetof(Image, field)))

static HRESULT ImageQueryInterface(Image *obj, const GUID *iid, void **out)
{
    if (!memcmp(iid, &IID_IUnknown, sizeof(GUID)) || !memcmp(iid, &IID_IImage, sizeof(GUID)))
        *out = &obj->image;
    else if (!memcmp(iid, &IID_IBitmapImage, sizeof(GUID)))
        *out = &obj->bitmap;
    else if (!memcmp(iid, &IID_IBasicBitmapOps, sizeof(GUID)))
        *out = &obj->ops;
    else
    {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __sync_add_and_fetch(&obj->refs, 1);
    return S_OK;
}

static uint32_t ImageRelease(Image *obj)
{
    int refs = __sync_sub_and_fetch(&obj->refs, 1);
    if (refs == 0)
    {
        gdip.DisposeImage(obj->gp);
        free(obj);
    }
    return refs;
}

#define UNKNOWN(field) \
    static HRESULT field##QueryInterface(void *p, const GUID *iid, void **out) { return ImageQueryInterface(OBJ(p, field), iid, out); } \
    static uint32_t field##AddRef(void *p) { return __sync_add_and_fetch(&OBJ(p, field)->refs, 1); } \
    static uint32_t field##Release(void *p) { return ImageRelease(OBJ(p, field)); }
UNKNOWN(image)
UNKNOWN(bitmap)
UNKNOWN(ops)

/* Size in 0.01 mm, from the pixels and the resolution */
static HRESULT GetPhysicalDimension(void *p, SIZE *size)
{
    Image *obj = OBJ(p, image);
    uint32_t w, h;
    float dpiX, dpiY;
    gdip.GetImageWidth(obj->gp, &w);
    gdip.GetImageHeight(obj->gp, &h);
    gdip.GetImageHorizontalResolution(obj->gp, &dpiX);
    gdip.GetImageVerticalResolution(obj->gp, &dpiY);
    size->cx = (int32_t)(w * 2540.0 / (dpiX > 0 ? dpiX : 96));
    size->cy = (int32_t)(h * 2540.0 / (dpiY > 0 ? dpiY : 96));
    return S_OK;
}

static HRESULT GetImageInfo(void *p, ImageInfo *info)
{
    Image *obj = OBJ(p, image);
    float dpi;
    memset(info, 0, sizeof(ImageInfo));
    gdip.GetImageRawFormat(obj->gp, &info->RawDataFormat);
    gdip.GetImagePixelFormat(obj->gp, &info->PixelFormat);
    gdip.GetImageWidth(obj->gp, &info->Width);
    gdip.GetImageHeight(obj->gp, &info->Height);
    info->TileWidth = info->Width;
    info->TileHeight = info->Height;
    gdip.GetImageHorizontalResolution(obj->gp, &dpi);
    info->Xdpi = dpi;
    gdip.GetImageVerticalResolution(obj->gp, &dpi);
    info->Ydpi = dpi;
    return S_OK;
}

static HRESULT SetImageFlags(void *p, uint32_t flags) { return S_OK; }

/* Draws the src part (all of the image when NULL) into dst; both are RECTs. */
static HRESULT Draw(void *p, void *hdc, const RECT *dst, const RECT *src)
{
    Image *obj = OBJ(p, image);
    uint32_t w, h;
    int status;
    RECT all = { 0, 0, 0, 0 };
    if (hdc == NULL || dst == NULL)
        return E_INVALIDARG;
    if (src == NULL)
    {
        gdip.GetImageWidth(obj->gp, &w);
        gdip.GetImageHeight(obj->gp, &h);
        all.right = w;
        all.bottom = h;
        src = &all;
    }
    /* The caller holds the HDC, which marks the Graphics busy; hand it back for the drawing. */
    gdip.ReleaseDC(hdc, hdc);
    status = gdip.DrawImageRectRectI(hdc, obj->gp, dst->left, dst->top, dst->right - dst->left, dst->bottom - dst->top,
        src->left, src->top, src->right - src->left, src->bottom - src->top, UnitPixel, NULL, NULL, NULL);
    gdip.GetDC(hdc, &hdc);
    return Result(status);
}

static HRESULT GetSize(void *p, SIZE *size)
{
    Image *obj = OBJ(p, bitmap);
    uint32_t w, h;
    gdip.GetImageWidth(obj->gp, &w);
    gdip.GetImageHeight(obj->gp, &h);
    size->cx = w;
    size->cy = h;
    return S_OK;
}

static HRESULT Clone(void *p) { return E_FAIL; }

/* A copy turned clockwise by a multiple of 90 degrees (libgdiplus's RotateNFlipNone is N / 90) */
static HRESULT Rotate(void *p, float angle, int hints, void **out)
{
    Image *obj = OBJ(p, ops);
    void *copy;
    int status = gdip.CloneImage(obj->gp, &copy);
    if (status == 0)
        status = gdip.ImageRotateFlip(copy, (((int)angle / 90) % 4 + 4) % 4);
    return status == 0 ? NewImage(copy, 1, out) : Result(status);
}

static const void *imageVtbl[] = { imageQueryInterface, imageAddRef, imageRelease, GetPhysicalDimension,
    GetImageInfo, SetImageFlags, Draw };
static const void *bitmapVtbl[] = { bitmapQueryInterface, bitmapAddRef, bitmapRelease, GetSize };
static const void *opsVtbl[] = { opsQueryInterface, opsAddRef, opsRelease, Clone, Rotate };

/* Wraps a libgdiplus image; out is its IBitmapImage when bitmap is set, else its IImage. */
static HRESULT NewImage(void *gp, int bitmap, void **out)
{
    Image *obj = calloc(1, sizeof(Image));
    if (obj == NULL)
    {
        gdip.DisposeImage(gp);
        return E_NOTENOUGHMEMORY;
    }
    obj->image = imageVtbl;
    obj->bitmap = bitmapVtbl;
    obj->ops = opsVtbl;
    obj->refs = 1;
    obj->gp = gp;
    *out = bitmap ? (void *)&obj->bitmap : (void *)&obj->image;
    return S_OK;
}

/* ---- the factory ---- */

static HRESULT FactoryQueryInterface(void *p, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_IImagingFactory, sizeof(GUID)))
    {
        *out = NULL;
        return E_NOINTERFACE;
    }
    *out = p;
    return S_OK;
}

/* The factory (and the class factory below) are static objects that live as long as the process. */
static uint32_t StaticAddRef(void *p) { return 2; }
static uint32_t StaticRelease(void *p) { return 1; }

static HRESULT CreateImageFromStream(void *p) { return E_FAIL; }

static HRESULT CreateImageFromFile(void *p, const uint16_t *filename, void **image)
{
    uint16_t path[4096];
    size_t i;
    void *gp;
    int status;
    *image = NULL;
    if (!LoadGdiplus())
        return E_FAIL;
    /* The device's paths use backslashes. */
    for (i = 0; filename[i] != 0 && i < 4095; i++)
        path[i] = filename[i] == '\\' ? '/' : filename[i];
    path[i] = 0;
    status = gdip.LoadImageFromFile(path, &gp);
    return status == 0 ? NewImage(gp, 0, image) : Result(status);
}

/* Decodes an image file held in memory (PNG, JPEG, BMP, GIF, ...) through a temporary file. */
static HRESULT CreateImageFromBuffer(void *p, const void *buffer, uint32_t size, int disposalFlag, void **image)
{
    char name[] = "/tmp/imagingXXXXXX";
    uint16_t wide[sizeof(name)];
    size_t i;
    HRESULT hr;
    int fd = mkstemp(name);
    *image = NULL;
    if (fd < 0)
        return E_FAIL;
    hr = write(fd, buffer, size) == (ssize_t)size ? S_OK : E_FAIL;
    close(fd);
    for (i = 0; i < sizeof(name); i++)
        wide[i] = name[i];
    if (hr == S_OK)
        hr = CreateImageFromFile(p, wide, image);
    unlink(name);
    return hr;
}

static HRESULT CreateNewBitmap(void *p, uint32_t width, uint32_t height, int32_t format, void **bitmap)
{
    void *gp;
    int status;
    *bitmap = NULL;
    if (!LoadGdiplus())
        return E_FAIL;
    status = gdip.CreateBitmapFromScan0(width, height, 0, format, NULL, &gp);
    return status == 0 ? NewImage(gp, 1, bitmap) : Result(status);
}

/* A new bitmap of the given size and format with the image drawn (scaled) into it */
static HRESULT CreateBitmapFromImage(void *p, void *image, uint32_t width, uint32_t height, int32_t format, int hints, void **bitmap)
{
    Image *src = OBJ(image, image);
    void *graphics;
    uint32_t w, h;
    HRESULT hr;
    int status;
    /* No image: the file it was to be read from could not be decoded. */
    if (image == NULL)
    {
        *bitmap = NULL;
        return E_INVALIDARG;
    }
    hr = CreateNewBitmap(p, width, height, format, bitmap);
    if (hr != S_OK)
        return hr;
    status = gdip.GetImageGraphicsContext(OBJ(*bitmap, bitmap)->gp, &graphics);
    if (status == 0)
    {
        gdip.GetImageWidth(src->gp, &w);
        gdip.GetImageHeight(src->gp, &h);
        status = gdip.DrawImageRectRectI(graphics, src->gp, 0, 0, width, height, 0, 0, w, h, UnitPixel, NULL, NULL, NULL);
        gdip.DeleteGraphics(graphics);
    }
    if (status != 0)
    {
        bitmapRelease(*bitmap);
        *bitmap = NULL;
    }
    return Result(status);
}

static const void *factoryVtbl[] = { FactoryQueryInterface, StaticAddRef, StaticRelease, CreateImageFromStream,
    CreateImageFromFile, CreateImageFromBuffer, CreateNewBitmap, CreateBitmapFromImage };
static const void **factory = factoryVtbl;

/* ---- the in-process server's entry: the class factory of CLSID_ImagingFactory ---- */

static HRESULT ClassQueryInterface(void *p, const GUID *iid, void **out)
{
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_IClassFactory, sizeof(GUID)))
    {
        *out = NULL;
        return E_NOINTERFACE;
    }
    *out = p;
    return S_OK;
}

static HRESULT CreateInstance(void *p, void *outer, const GUID *iid, void **out)
{
    return FactoryQueryInterface(&factory, iid, out);
}

static HRESULT LockServer(void *p, int lock) { return S_OK; }

static const void *classVtbl[] = { ClassQueryInterface, StaticAddRef, StaticRelease, CreateInstance, LockServer };
static const void **classFactory = classVtbl;

HRESULT DllGetClassObject(const GUID *clsid, const GUID *iid, void **out)
{
    if (memcmp(clsid, &CLSID_ImagingFactory, sizeof(GUID)))
    {
        *out = NULL;
        return CLASS_E_CLASSNOTAVAILABLE;
    }
    return ClassQueryInterface(&classFactory, iid, out);
}
