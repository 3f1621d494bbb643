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
    struct timespec until;
    int index, rc = 0;
    for (index = 0; index < count; index++)
        if (handles[index] == NULL)
            return WAIT_FAILED;
    clock_gettime(CLOCK_REALTIME, &until);
    if (milliseconds >= 0)
    {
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

int CloseHandle(void *handle)
{
    free(handle);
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
