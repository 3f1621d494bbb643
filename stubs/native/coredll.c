/*
 * Stand-in for the device OS's coredll.dll: the event and wait calls (Intermec.Components.PInvoke).
 * An event is a small heap object; every wait shares one mutex and condition variable, and
 * SetEvent wakes all waiters, which then look at their own handles again.
 */
#include <errno.h>
#include <pthread.h>
#include <stdlib.h>
#include <time.h>

#define WAIT_OBJECT_0 0
#define WAIT_TIMEOUT 258
#define WAIT_FAILED 0xFFFFFFFF

typedef struct
{
    int manualReset;
    int signalled;
} Event;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t changed = PTHREAD_COND_INITIALIZER;

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    Event *e = calloc(1, sizeof(Event));
    e->manualReset = manualReset;
    e->signalled = initialState;
    return e;
}

static int SetState(Event *e, int signalled)
{
    if (e == NULL)
        return 0;
    pthread_mutex_lock(&lock);
    e->signalled = signalled;
    pthread_cond_broadcast(&changed);
    pthread_mutex_unlock(&lock);
    return 1;
}

int SetEvent(void *handle) { return SetState(handle, 1); }

int ResetEvent(void *handle) { return SetState(handle, 0); }

/* Index of the first signalled handle (all of them with waitAll), or -1; takes auto-reset events. */
static int Signalled(int count, Event **handles, int waitAll)
{
    int i, all = 1;
    for (i = 0; i < count; i++)
    {
        if (handles[i]->signalled && !waitAll)
        {
            if (!handles[i]->manualReset)
                handles[i]->signalled = 0;
            return i;
        }
        all = all && handles[i]->signalled;
    }
    if (waitAll && all && count > 0)
    {
        for (i = 0; i < count; i++)
            if (!handles[i]->manualReset)
                handles[i]->signalled = 0;
        return 0;
    }
    return -1;
}

unsigned int WaitForMultipleObjects(int count, Event **handles, int waitAll, int milliseconds)
{
    struct timespec until, tick;
    int index, rc = 0;
    for (index = 0; index < count; index++)
        if (handles[index] == NULL)
            return WAIT_FAILED;
    clock_gettime(CLOCK_REALTIME, &until);
    if (milliseconds >= 0)
    {
        /*
         * As on the device, a timeout ends only once the program's tick count (TickCount) has
         * counted more than the time asked for: here that count is a coarse clock, so a timeout
         * lasts one of its ticks (and a millisecond) longer.
         */
        if (milliseconds > 0 && clock_getres(CLOCK_MONOTONIC_COARSE, &tick) == 0)
            milliseconds += tick.tv_nsec / 1000000L + 1;
        until.tv_sec += milliseconds / 1000;
        until.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
        if (until.tv_nsec >= 1000000000L)
        {
            until.tv_sec++;
            until.tv_nsec -= 1000000000L;
        }
    }
    pthread_mutex_lock(&lock);
    while ((index = Signalled(count, handles, waitAll)) < 0 && rc != ETIMEDOUT)
    {
        rc = milliseconds < 0 ? pthread_cond_wait(&changed, &lock) : pthread_cond_timedwait(&changed, &lock, &until);
    }
    pthread_mutex_unlock(&lock);
    return index < 0 ? WAIT_TIMEOUT : WAIT_OBJECT_0 + index;
}

unsigned int WaitForSingleObject(void *handle, int milliseconds)
{
    Event *handles[1] = { handle };
    return WaitForMultipleObjects(1, handles, 0, milliseconds);
}

/* The event is not freed: a thread that was woken by SetEvent may still look at it after the
 * owner has closed it (RegistryWatch, the sensor models), so closing only ends its use here. */
int CloseHandle(void *handle)
{
    return handle != NULL;
}

/*
 * GetWindowLong (GPS GpsSatellitesForm, GWL_STYLE): the windows here are Mono's own and keep no
 * native style word, so no style bits (no scroll bars shown) are reported for any index.
 */
int GetWindowLong(void *hWnd, int index)
{
    return 0;
}

/*
 * Calls of the controls library (Intermec.Components.UI).
 * PlaySound plays a wave (RIFF WAVE, from a file or from memory) on this machine's output, which
 * is silent: an asynchronous play returns at once, a synchronous one lasts as long as the sound.
 * A file name without a folder is looked up in \Windows, where the device keeps its sounds. It
 * fails, as on the device, for a sound that is missing or is not a wave.
 */
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>
#include <unistd.h>

#define SND_ASYNC 0x0001
#define SND_MEMORY 0x0004

/* Length in milliseconds of the wave's data, or -1 when it is not a wave. */
static long WaveDuration(const unsigned char *wave, long size)
{
    long at = 12, byteRate = 0, chunk;
    if (size < 12 || memcmp(wave, "RIFF", 4) || memcmp(wave + 8, "WAVE", 4))
        return -1;
    while (at + 8 <= size)
    {
        chunk = wave[at + 4] | wave[at + 5] << 8 | wave[at + 6] << 16 | (long)wave[at + 7] << 24;
        if (!memcmp(wave + at, "fmt ", 4) && at + 20 <= size)
            byteRate = wave[at + 16] | wave[at + 17] << 8 | wave[at + 18] << 16 | (long)wave[at + 19] << 24;
        else if (!memcmp(wave + at, "data", 4) && byteRate > 0)
            return chunk * 1000 / byteRate;
        at += 8 + chunk + (chunk & 1);
    }
    return -1;
}

int PlaySound(const char *sound, void *module, int flags)
{
    char path[4096];
    unsigned char *wave = (unsigned char *)sound;
    long size, duration;
    FILE *file;
    char *c;
    if (sound == NULL)
        return 0;
    if (flags & SND_MEMORY)
    {
        size = 8 + (wave[4] | wave[5] << 8 | wave[6] << 16 | (long)wave[7] << 24);
        duration = WaveDuration(wave, size);
    }
    else
    {
        snprintf(path, sizeof(path), "%s%s", strpbrk(sound, "\\/") ? "" : "/Windows/", sound);
        for (c = path; *c; c++)
            if (*c == '\\')
                *c = '/';
        if ((file = fopen(path, "rb")) == NULL)
            return 0;
        fseek(file, 0, SEEK_END);
        size = ftell(file);
        rewind(file);
        wave = malloc(size > 0 ? size : 1);
        size = fread(wave, 1, size, file);
        fclose(file);
        duration = WaveDuration(wave, size);
        free(wave);
    }
    if (duration < 0)
        return 0;
    if (!(flags & SND_ASYNC))
        usleep(duration * 1000);
    return 1;
}

/* The output's volume: low word left channel, high word right; it starts at full. */
static unsigned int volume = 0xFFFFFFFF;

int waveOutSetVolume(void *device, unsigned int newVolume)
{
    volume = newVolume;
    return 0;
}

int waveOutGetVolume(void *device, unsigned int *currentVolume)
{
    *currentVolume = volume;
    return 0;
}

/* The window that holds the mouse capture, as set through SetCapture. */
static void *capture;

void *GetCapture(void)
{
    return capture;
}

void *SetCapture(void *hWnd)
{
    void *previous = capture;
    capture = hWnd;
    return previous;
}

/*
 * DeleteObject: the GDI objects reaching it here are the bitmaps of Bitmap.GetHbitmap, which under
 * Mono is a libgdiplus image; it is disposed there.
 */
int DeleteObject(void *object)
{
    static int (*disposeImage)(void *);
    if (disposeImage == NULL)
    {
        void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
        disposeImage = gdiplus != NULL ? dlsym(gdiplus, "GdipDisposeImage") : NULL;
    }
    return object != NULL && disposeImage != NULL && disposeImage(object) == 0;
}

/*
 * Calls of the warm boot (FeaturesDemoComponents.Reboot).
 * GetModuleFileName (of the process, hModule NULL) gives the program this process runs: for Mono
 * the first argument ending in .exe, else the process's own file. SHCreateShortcut writes a
 * shortcut file as the device does, "<length>#<target>", its path's backslashes made slashes
 * (\Windows\StartUp lands under /, as MONO_IOMAP puts it) and its folders made.
 * SetSystemPowerState does not restart this machine: it reports the warm boot on stderr.
 */
#include <limits.h>
#include <strings.h>
#include <sys/stat.h>

unsigned int GetModuleFileName(void *hModule, char *fileName, int size)
{
    char cmdline[4096], program[PATH_MAX];
    const char *found = NULL;
    FILE *f = fopen("/proc/self/cmdline", "rb");
    size_t n = f ? fread(cmdline, 1, sizeof cmdline - 1, f) : 0;
    char *arg;
    if (f)
        fclose(f);
    cmdline[n] = '\0';
    for (arg = cmdline; arg < cmdline + n; arg += strlen(arg) + 1)
        if (strlen(arg) > 4 && strcasecmp(arg + strlen(arg) - 4, ".exe") == 0)
        {
            found = arg;
            break;
        }
    if (found == NULL || realpath(found, program) == NULL)
    {
        ssize_t length = readlink("/proc/self/exe", program, sizeof program - 1);
        if (length < 0)
            return 0;
        program[length] = '\0';
    }
    if (size <= 0 || strlen(program) >= (size_t)size)
        return 0;
    strcpy(fileName, program);
    return strlen(fileName);
}

int SHCreateShortcut(const char *shortcut, const char *target)
{
    char path[4096];
    char *c;
    FILE *file;
    snprintf(path, sizeof(path), "%s", shortcut);
    for (c = path; *c; c++)
        if (*c == '\\')
            *c = '/';
    for (c = path + 1; *c; c++)
        if (*c == '/')
        {
            *c = '\0';
            mkdir(path, 0777);
            *c = '/';
        }
    if ((file = fopen(path, "w")) == NULL)
        return 0;
    fprintf(file, "%d#%s", (int)strlen(target), target);
    fclose(file);
    return 1;
}

int SetSystemPowerState(const char *state, int stateFlags, int options)
{
    fprintf(stderr, "coredll: warm boot requested (power state 0x%x)\n", stateFlags);
    return 0;
}

/*
 * The power states of the device's devices (025's Backlight, the display's backlight "BKL1:"):
 * SetDevicePower keeps the state of the device it names (0 full on ... 4 off, -1 unspecified,
 * which the device takes as full on) and reports it on stderr, as this machine's screen has no
 * backlight to show it; GetDevicePower reads it back (0 for a device not yet set).
 */
#define POWER_DEVICES 8

static struct
{
    char name[32];
    int state;
} powerDevices[POWER_DEVICES];

static int PowerDevice(const char *name)
{
    int i;
    for (i = 0; i < POWER_DEVICES && powerDevices[i].name[0]; i++)
        if (strcmp(powerDevices[i].name, name) == 0)
            return i;
    if (i == POWER_DEVICES)
        return -1;
    snprintf(powerDevices[i].name, sizeof powerDevices[i].name, "%s", name);
    return i;
}

int SetDevicePower(const char *device, int flags, int state)
{
    int i = device != NULL ? PowerDevice(device) : -1;
    if (i < 0)
        return 87; /* ERROR_INVALID_PARAMETER */
    powerDevices[i].state = state;
    fprintf(stderr, "coredll: %s power state D%d\n", device, state);
    return 0;
}

int GetDevicePower(const char *device, int flags, int *state)
{
    int i = device != NULL ? PowerDevice(device) : -1;
    if (i < 0)
        return 87;
    *state = powerDevices[i].state;
    return 0;
}

/*
 * Registry change notifications (Intermec.Components.RegistryWatch, under MailBox).
 * The registry here is Mono's store: a key is a folder (names lower-cased) holding values.xml,
 * under $MONO_REGISTRY_PATH (else /etc/mono/registry) for HKEY_LOCAL_MACHINE ("LocalMachine").
 * RegOpenKeyEx hands out that folder's path as the key's handle (the key must exist).
 * CeFindFirstRegChange gives an event (auto-reset, for WaitForMultipleObjects) that a thread sets
 * whenever the key's values.xml or the folder itself changes, looked at every 100 ms;
 * CeFindCloseRegChange ends that thread.
 */
#include <ctype.h>

#define HKEY_LOCAL_MACHINE 0x80000002u
#define ERROR_FILE_NOT_FOUND 2

int RegOpenKeyEx(unsigned int root, const char *subKey, unsigned int options, int sam, char **key)
{
    const char *store = getenv("MONO_REGISTRY_PATH");
    struct stat info;
    char *c;
    *key = NULL;
    if (root != HKEY_LOCAL_MACHINE)
        return ERROR_FILE_NOT_FOUND;
    *key = malloc(strlen(store != NULL ? store : "/etc/mono/registry") + strlen(subKey) + 16);
    sprintf(*key, "%s/LocalMachine/%s", store != NULL ? store : "/etc/mono/registry", subKey);
    for (c = *key + strlen(*key) - strlen(subKey); *c; c++)
        *c = *c == '\\' ? '/' : tolower((unsigned char)*c);
    if (stat(*key, &info) != 0 || !S_ISDIR(info.st_mode))
    {
        free(*key);
        *key = NULL;
        return ERROR_FILE_NOT_FOUND;
    }
    return 0;
}

int RegCloseKey(char *key)
{
    free(key);
    return 0;
}

typedef struct
{
    Event event; /* first, so the watch is also an event to wait on */
    char *key;
    volatile int closed;
} RegChange;

/* What the key looks like now: the times and sizes of its folder and values.xml. */
static void KeyState(const char *key, long long state[4])
{
    char path[4096];
    struct stat info;
    memset(state, 0, 4 * sizeof(long long));
    if (stat(key, &info) == 0)
    {
        state[0] = info.st_mtim.tv_sec * 1000000000LL + info.st_mtim.tv_nsec;
        state[1] = info.st_ino;
    }
    snprintf(path, sizeof path, "%s/values.xml", key);
    if (stat(path, &info) == 0)
    {
        state[2] = info.st_mtim.tv_sec * 1000000000LL + info.st_mtim.tv_nsec;
        state[3] = info.st_size ^ ((long long)info.st_ino << 32);
    }
}

static void *WatchKey(void *argument)
{
    RegChange *watch = argument;
    long long before[4], now[4];
    KeyState(watch->key, before);
    while (!watch->closed)
    {
        usleep(100000);
        KeyState(watch->key, now);
        if (memcmp(before, now, sizeof now) != 0)
        {
            memcpy(before, now, sizeof now);
            SetEvent(watch);
        }
    }
    free(watch->key);
    return NULL;
}

void *CeFindFirstRegChange(char *key, int watchSubtree, long long filter)
{
    RegChange *watch;
    pthread_t thread;
    if (key == NULL)
        return NULL;
    watch = calloc(1, sizeof(RegChange));
    watch->key = strdup(key);
    pthread_create(&thread, NULL, WatchKey, watch);
    pthread_detach(thread);
    return watch;
}

int CeFindNextRegChange(void *handle)
{
    return handle != NULL;
}

/* The watch is not freed, as a woken waiter may still look at its event (see CloseHandle). */
int CeFindCloseRegChange(RegChange *watch)
{
    if (watch == NULL)
        return 0;
    watch->closed = 1;
    return 1;
}

/* Low-level keyboard hook (004's LowLevelKeyboard): this machine has no keyboard below its
   windows, so a hook is accepted and never called, keys reach the windows as usual, and no key is
   reported down. */
int SetWindowsHookEx(int idHook, void *proc, void *instance, unsigned int threadId)
{
    return proc != NULL ? idHook : 0;
}

int UnhookWindowsHookEx(int hook)
{
    return hook != 0;
}

int CallNextHookEx(int hook, int code, void *wParam, void *lParam)
{
    return 0;
}

short GetAsyncKeyState(int key)
{
    return 0;
}
