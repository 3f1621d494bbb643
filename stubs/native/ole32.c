/*
 * Stand-in for ole32.dll's CoCreateInstance, which Mono's COM interop calls to create the object
 * of a CLSID (Type.GetTypeFromCLSID + Activator.CreateInstance, as Tools.Factory in
 * Intermec.Components.UI does for the imaging factory). The registry's in-process servers are
 * the table below: each is a stand-in library beside this one, asked through its
 * DllGetClassObject as COM does.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;

#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)

static const struct
{
    GUID clsid;
    const char *server;
} servers[] = {
    /* the device's imaging factory (imaging.dll) */
    { { 0x327ABDA8, 0x072B, 0x11D3, { 0x9D, 0x7B, 0x00, 0x00, 0xF8, 0x1E, 0xF3, 0x2E } }, "libimaging.so" },
};

static const GUID IID_IClassFactory = { 1, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

typedef struct
{
    HRESULT (*QueryInterface)(void *, const GUID *, void **);
    uint32_t (*AddRef)(void *);
    uint32_t (*Release)(void *);
    HRESULT (*CreateInstance)(void *, void *, const GUID *, void **);
} IClassFactoryVtbl;

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    Dl_info self;
    char path[4096];
    char *slash;
    size_t i;
    *out = NULL;
    for (i = 0; i < sizeof(servers) / sizeof(servers[0]); i++)
    {
        if (memcmp(clsid, &servers[i].clsid, sizeof(GUID)) == 0)
        {
            HRESULT (*getClassObject)(const GUID *, const GUID *, void **);
            IClassFactoryVtbl **factory;
            HRESULT hr;
            void *lib;
            /* The servers lie in this library's folder. */
            dladdr((void *)CoCreateInstance, &self);
            snprintf(path, sizeof(path), "%s", self.dli_fname);
            slash = strrchr(path, '/');
            snprintf(slash != NULL ? slash + 1 : path, sizeof(path) - (slash != NULL ? slash + 1 - path : 0), "%s", servers[i].server);
            lib = dlopen(path, RTLD_LAZY);
            getClassObject = lib != NULL ? dlsym(lib, "DllGetClassObject") : NULL;
            if (getClassObject == NULL)
                return REGDB_E_CLASSNOTREG;
            hr = getClassObject(clsid, &IID_IClassFactory, (void **)&factory);
            if (hr != 0)
                return hr;
            hr = (*factory)->CreateInstance(factory, outer, iid, out);
            (*factory)->Release(factory);
            return hr;
        }
    }
    return REGDB_E_CLASSNOTREG;
}
