/*
 * Stand-in for the device's IntermecSSL.dll: the accelerometer that 025's ISL_Model reads. The
 * model binds its calls by ordinal; SensorComponent.exe.config maps #10 to #13 onto the names
 * below. The readings are the acceleration lines of the same file as ITCSensor.dll's (the file
 * that ITC_SENSOR_FILE names, "<milliseconds> acceleration <g x> <g y> <g z>", other lines
 * skipped), which give the motion in ITCSensor's axes; this library reports that motion in its
 * own axes and in m/s2: x = g y, y = -g x, z = -g z, times 9.8. The milliseconds count from
 * when a handler is registered (each registration reads the file again); a registered handler
 * is called every period x 10 ms with the last line whose time has come (none before the
 * first). Without the file there are no readings and no handler can be registered.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define EARTH_GRAVITY 9.8

/* The layout of ISL_Model.AccelerometerData. */
typedef struct
{
    int t;
    double x, y, z;
} AccelerometerData;

typedef void (*AccelerometerHandler)(AccelerometerData data);

typedef struct
{
    long ms;
    double x, y, z;
} Reading;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static Reading *readings;
static int count, loaded;
static struct timespec opened;
static pthread_t thread;
static volatile int running;
static AccelerometerHandler handler;
static int interval;

static long Elapsed(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (now.tv_sec - opened.tv_sec) * 1000L + (now.tv_nsec - opened.tv_nsec) / 1000000L;
}

/* Reads the file and starts the clock; 0 when there is no file. */
static int Load(void)
{
    const char *path = getenv("ITC_SENSOR_FILE");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    char line[256], kind[32];
    Reading r;
    if (file == NULL)
        return 0;
    pthread_mutex_lock(&lock);
    count = 0;
    while (fgets(line, sizeof line, file) != NULL)
    {
        if (sscanf(line, "%ld %31s %lf %lf %lf", &r.ms, kind, &r.x, &r.y, &r.z) != 5 || strcmp(kind, "acceleration") != 0)
            continue;
        readings = realloc(readings, (count + 1) * sizeof(Reading));
        readings[count++] = r;
    }
    fclose(file);
    clock_gettime(CLOCK_MONOTONIC, &opened);
    loaded = 1;
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The reading now; 0 when there is none yet. */
static int Current(AccelerometerData *data)
{
    long elapsed;
    int i, found = 0;
    pthread_mutex_lock(&lock);
    elapsed = Elapsed();
    for (i = 0; i < count; i++)
    {
        if (readings[i].ms <= elapsed)
        {
            data->t = (int)elapsed;
            data->x = readings[i].y * EARTH_GRAVITY;
            data->y = -readings[i].x * EARTH_GRAVITY;
            data->z = -readings[i].z * EARTH_GRAVITY;
            found = 1;
        }
    }
    pthread_mutex_unlock(&lock);
    return found;
}

/* 0: the device has an accelerometer. */
unsigned int AccelerometerGetCapabilities(unsigned char *capabilities)
{
    return 0;
}

unsigned int AccelerometerGetData(AccelerometerData *data)
{
    if (!loaded && !Load())
        return 1;
    return Current(data) ? 0 : 1;
}

static void *Sample(void *unused)
{
    AccelerometerData data;
    while (running)
    {
        if (Current(&data))
            handler(data);
        usleep(interval * 1000);
    }
    return NULL;
}

unsigned int AccelerometerUnregisterHandler(void)
{
    if (running)
    {
        running = 0;
        pthread_join(thread, NULL);
    }
    return 0;
}

unsigned int AccelerometerRegisterHandler(int period, AccelerometerHandler newHandler)
{
    AccelerometerUnregisterHandler();
    if (!Load())
        return 1;
    handler = newHandler;
    interval = (period > 0 ? period : 1) * 10;
    running = 1;
    return pthread_create(&thread, NULL, Sample, NULL) == 0 ? 0 : (running = 0, 1);
}
