/*
 * Stand-in for the device's ITCSensor.dll: the compass, orientation and accelerometer sensors that
 * Intermec.Device.Sensor (018), 003's CompassModel, 007's SensorWrapper and 025's models read.
 * The readings come from the text file that the environment variable ITC_SENSOR_FILE names, one
 * reading a line ('#' starts a comment):
 *     <milliseconds> compass <heading> <magnetic field strength>
 *     <milliseconds> orientation <pitch> <roll> <yaw>
 *     <milliseconds> acceleration <g x> <g y> <g z>
 * The milliseconds count from the moment a program opens the sensors; each sensor then reads the
 * last line of its kind whose time has come. Without the file the sensors do not open.
 * The compass calibration (SensorOpen ...) watches the readings while auto-calibration is on: an
 * axis (x heading, y pitch, z roll) is calibrated once its readings have spanned 90 degrees.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define GSL_NO_ERROR 0
#define GSL_NO_DATA -7
#define GSL_ERROR_OPENING_SENSOR -9
#define GSL_SENSOR_NOT_INITIALIZED -25

enum { COMPASS = 1, ORIENTATION = 2, ACCELEROMETER = 3, KINDS = 4 };

typedef struct
{
    long ms;
    int kind;
    float v[3];
} Reading;

/* The layout of Intermec.Device's SensorData. */
typedef struct
{
    int type, tickCount;
    float heading;
    int magneticFieldStrength;
    float roll, pitch, yaw, gForceX, gForceY, gForceZ;
} SensorData;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;
static Reading *readings;
static int count;
static struct timespec opened;
static int initialised, asynchronous, notified, delivering;
/* How many opens have not closed yet: one program may hold several (025's model and 003's). */
static int opens;
static unsigned int enabled;
static float minimumDelta[KINDS];
static unsigned int updateInterval = 100;
static int correction;
static float lastSent[KINDS][3];
static int sent[KINDS];
static SensorData pending;

static long Milliseconds(struct timespec *t)
{
    return t->tv_sec * 1000L + t->tv_nsec / 1000000L;
}

/* Reads the file and starts the clock; 0 when there is no file. */
static int Load(void)
{
    const char *path = getenv("ITC_SENSOR_FILE");
    FILE *file = path != NULL ? fopen(path, "r") : NULL;
    char line[256], kind[32];
    Reading r;
    int n;
    if (file == NULL)
        return 0;
    pthread_mutex_lock(&lock);
    count = 0;
    while (fgets(line, sizeof line, file) != NULL)
    {
        memset(&r, 0, sizeof r);
        n = sscanf(line, "%ld %31s %f %f %f", &r.ms, kind, &r.v[0], &r.v[1], &r.v[2]);
        r.kind = strcmp(kind, "compass") == 0 ? COMPASS : strcmp(kind, "orientation") == 0 ? ORIENTATION
            : strcmp(kind, "acceleration") == 0 ? ACCELEROMETER : 0;
        if (n < (r.kind == COMPASS ? 4 : 5) || r.kind == 0)
            continue;
        readings = realloc(readings, (count + 1) * sizeof(Reading));
        readings[count++] = r;
    }
    fclose(file);
    memset(sent, 0, sizeof sent);
    clock_gettime(CLOCK_MONOTONIC, &opened);
    pthread_mutex_unlock(&lock);
    return 1;
}

/* The reading of that kind now; 0 when there is none yet. */
static int Current(int kind, float v[3])
{
    struct timespec now;
    long elapsed;
    int i, found = 0;
    clock_gettime(CLOCK_MONOTONIC, &now);
    elapsed = Milliseconds(&now) - Milliseconds(&opened);
    for (i = 0; i < count; i++)
    {
        if (readings[i].kind == kind && readings[i].ms <= elapsed)
        {
            memcpy(v, readings[i].v, sizeof readings[i].v);
            found = 1;
        }
    }
    return found;
}

int InitSensorFunctions(int async)
{
    if (!Load())
        return GSL_ERROR_OPENING_SENSOR;
    pthread_mutex_lock(&lock);
    initialised = 1;
    opens++;
    pthread_mutex_unlock(&lock);
    asynchronous = asynchronous || async;
    return GSL_NO_ERROR;
}

int ITCInitSensors(unsigned int sensorTypes, int async)
{
    int result = InitSensorFunctions(async);
    if (result == GSL_NO_ERROR)
        enabled = sensorTypes;
    return result;
}

void DeinitSensorFunctions(void)
{
    pthread_mutex_lock(&lock);
    /* The readings stay for the opens left; the waiter for events stops. */
    opens = opens > 0 ? opens - 1 : 0;
    initialised = opens > 0;
    asynchronous = 0;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
}

void EnableSensor(unsigned int id, unsigned int on)
{
    if (on)
        enabled |= 1u << (id - 1);
    else
        enabled &= ~(1u << (id - 1));
}

void GetCapability(unsigned int id, int *available, int *isEnabled)
{
    *available = id >= COMPASS && id <= ACCELEROMETER;
    *isEnabled = (enabled >> (id - 1)) & 1;
}

static int Get(int kind, float v[3])
{
    if (!initialised)
        return GSL_SENSOR_NOT_INITIALIZED;
    return Current(kind, v) ? GSL_NO_ERROR : GSL_NO_DATA;
}

int ITCGetCompass(float *heading, int *magneticFieldStrength)
{
    float v[3];
    int result = Get(COMPASS, v);
    if (result == GSL_NO_ERROR)
    {
        *heading = v[0];
        *magneticFieldStrength = (int)v[1];
    }
    return result;
}

int ITCGetOrientation(float *pitch, float *roll, float *yaw)
{
    float v[3];
    int result = Get(ORIENTATION, v);
    if (result == GSL_NO_ERROR)
    {
        *pitch = v[0];
        *roll = v[1];
        *yaw = v[2];
    }
    return result;
}

int ITCGetAcceleration(float *x, float *y, float *z)
{
    float v[3];
    int result = Get(ACCELEROMETER, v);
    if (result == GSL_NO_ERROR)
    {
        *x = v[0];
        *y = v[1];
        *z = v[2];
    }
    return result;
}

void ITCSetHeadingMinimumNotifyDelta(float value) { minimumDelta[COMPASS] = value; }
float ITCGetHeadingMinimumNotifyDelta(void) { return minimumDelta[COMPASS]; }
void ITCGetHeadingMinimumNotifyDeltaInternalCSharp(float *value) { *value = minimumDelta[COMPASS]; }
void ITCSetOrientationMinimumNotifyDelta(float value) { minimumDelta[ORIENTATION] = value; }
float ITCGetOrientationMinimumNotifyDelta(void) { return minimumDelta[ORIENTATION]; }
void ITCGetOrientationMinimumNotifyDeltaInternalCSharp(float *value) { *value = minimumDelta[ORIENTATION]; }
void ITCSetAccelerationMinimumNotifyDelta(float value) { minimumDelta[ACCELEROMETER] = value; }
float ITCGetAccelerationMinimumNotifyDelta(void) { return minimumDelta[ACCELEROMETER]; }
void ITCGetAccelerationMinimumNotifyDeltaInternalCSharp(float *value) { *value = minimumDelta[ACCELEROMETER]; }
unsigned int ITCGetSensorDataUpdateInterval(void) { return updateInterval; }
void ITCSetSensorDataUpdateInterval(unsigned int value) { updateInterval = value; }

/* The screen here never turns, so the correction changes no reading. */
void ITCSetSensorApplicationCorrection(int value) { correction = value; }

/* True when an enabled sensor's reading moved by at least its minimum delta since it was sent. */
static int Changed(int kind, float v[3])
{
    int i;
    if (!((enabled >> (kind - 1)) & 1) || !Current(kind, v))
        return 0;
    if (!sent[kind])
        return 1;
    for (i = 0; i < 3; i++)
    {
        float d = v[i] > lastSent[kind][i] ? v[i] - lastSent[kind][i] : lastSent[kind][i] - v[i];
        if (d > 0 && d >= minimumDelta[kind])
            return 1;
    }
    return 0;
}

/*
 * Waits until a sensor has new data (1), NotifyDataReceived wakes the waiter (1, with no sensor
 * type) or the sensors close (0).
 */
int WaitForEventData(void)
{
    struct timespec now, until;
    float v[3];
    int kind;
    pthread_mutex_lock(&lock);
    while (initialised && asynchronous)
    {
        for (kind = COMPASS; kind <= ACCELEROMETER; kind++)
        {
            if (Changed(kind, v))
            {
                clock_gettime(CLOCK_MONOTONIC, &now);
                memset(&pending, 0, sizeof pending);
                pending.type = kind;
                pending.tickCount = (int)Milliseconds(&now);
                if (kind == COMPASS)
                {
                    pending.heading = v[0];
                    pending.magneticFieldStrength = (int)v[1];
                }
                else if (kind == ORIENTATION)
                {
                    pending.pitch = v[0];
                    pending.roll = v[1];
                    pending.yaw = v[2];
                }
                else
                {
                    pending.gForceX = v[0];
                    pending.gForceY = v[1];
                    pending.gForceZ = v[2];
                }
                memcpy(lastSent[kind], v, sizeof lastSent[kind]);
                sent[kind] = 1;
                pthread_mutex_unlock(&lock);
                return 1;
            }
        }
        if (notified)
        {
            notified = 0;
            memset(&pending, 0, sizeof pending);
            pthread_mutex_unlock(&lock);
            return 1;
        }
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_nsec += (long)updateInterval * 1000000L;
        until.tv_sec += until.tv_nsec / 1000000000L;
        until.tv_nsec %= 1000000000L;
        pthread_cond_timedwait(&wake, &lock, &until);
    }
    pthread_mutex_unlock(&lock);
    return 0;
}

void GetSensorData(SensorData *data)
{
    pthread_mutex_lock(&lock);
    *data = pending;
    delivering = 1;
    pthread_mutex_unlock(&lock);
}

/* After GetSensorData it acknowledges the data; otherwise it wakes the waiter. */
int NotifyDataReceived(void)
{
    pthread_mutex_lock(&lock);
    if (delivering)
        delivering = 0;
    else
        notified = 1;
    pthread_cond_broadcast(&wake);
    pthread_mutex_unlock(&lock);
    return 1;
}

#define SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE 1
#define SENSOR_PARAM_MGNT_CALIBRATION_STATUS_EX 2
#define SENSOR_PARAM_MGNT_CALIBRATION_DATA 3
#define SENSOR_PARAM_MGNT_RESET_CALIBRATION 4
#define CALIBRATION_DATA_SIZE 27
#define CALIBRATED_SPAN 90

/* The layout of CN50Calibration's SensorWrapper.InternalCompassData. */
typedef struct
{
    int direction, intensity, pitch, roll, yaw;
} CompassReading;

/*
 * The calibration: per axis the lowest and highest reading seen (bytes 0-23), which axes have
 * readings (byte 24) and two bytes of factory data that a reset keeps (25-26).
 */
static struct
{
    int autoCalibrate;
    int low[3], high[3], seen, lastSpan[3];
    unsigned char factory[2];
} calibration;

static int Span(int axis)
{
    return (calibration.seen >> axis) & 1 ? calibration.high[axis] - calibration.low[axis] : 0;
}

static void Track(void)
{
    float compass[3], orientation[3];
    int axis, value[3];
    if (!calibration.autoCalibrate || !Current(COMPASS, compass) || !Current(ORIENTATION, orientation))
        return;
    value[0] = (int)compass[0];
    value[1] = (int)orientation[0];
    value[2] = (int)orientation[1];
    for (axis = 0; axis < 3; axis++)
    {
        if (!((calibration.seen >> axis) & 1) || value[axis] < calibration.low[axis])
            calibration.low[axis] = value[axis];
        if (!((calibration.seen >> axis) & 1) || value[axis] > calibration.high[axis])
            calibration.high[axis] = value[axis];
        calibration.seen |= 1 << axis;
    }
}

static int Angle(float degrees)
{
    return (((int)degrees % 360) + 360) % 360;
}

void *SensorOpen(int profile)
{
    return Load() ? &calibration : NULL;
}

int SensorClose(void *handle)
{
    return handle != NULL;
}

int SensorRead(void *handle, CompassReading *data, int size, int *bytesRead)
{
    float compass[3], orientation[3];
    if (handle == NULL || !Current(COMPASS, compass) || !Current(ORIENTATION, orientation))
        return 0;
    Track();
    data->direction = Angle(compass[0]);
    data->intensity = (int)compass[1];
    data->pitch = Angle(orientation[0]);
    data->roll = Angle(orientation[1]);
    data->yaw = Angle(orientation[2]);
    *bytesRead = sizeof(CompassReading);
    return 1;
}

int SensorGetParam(void *handle, int param, unsigned char *buffer, int size, int *bytesRead)
{
    int axis, status = 0, coverage = 0;
    if (handle == NULL)
        return 0;
    switch (param)
    {
    case SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE:
        memcpy(buffer, &calibration.autoCalibrate, 4);
        *bytesRead = 4;
        return 1;
    case SENSOR_PARAM_MGNT_CALIBRATION_STATUS_EX:
        /* The span covered so far, then bits 0-2 calibrated and 3-5 better since the last look. */
        Track();
        for (axis = 0; axis < 3; axis++)
        {
            coverage += Span(axis);
            if (Span(axis) >= CALIBRATED_SPAN)
                status |= 1 << axis;
            if (Span(axis) > calibration.lastSpan[axis])
                status |= 8 << axis;
            calibration.lastSpan[axis] = Span(axis);
        }
        memcpy(buffer, &coverage, 4);
        memcpy(buffer + 4, &status, 4);
        *bytesRead = 8;
        return 1;
    case SENSOR_PARAM_MGNT_CALIBRATION_DATA:
        if (size < CALIBRATION_DATA_SIZE)
            return 0;
        for (axis = 0; axis < 3; axis++)
        {
            memcpy(buffer + axis * 8, &calibration.low[axis], 4);
            memcpy(buffer + axis * 8 + 4, &calibration.high[axis], 4);
        }
        buffer[24] = (unsigned char)calibration.seen;
        memcpy(buffer + 25, calibration.factory, 2);
        *bytesRead = CALIBRATION_DATA_SIZE;
        return 1;
    }
    return 0;
}

int SensorSetParam(void *handle, int param, unsigned char *buffer, int size, int *bytesWritten)
{
    int axis;
    if (handle == NULL)
        return 0;
    switch (param)
    {
    case SENSOR_PARAM_MGNT_AUTO_CALIBRATE_MODE:
        memcpy(&calibration.autoCalibrate, buffer, 4);
        *bytesWritten = 4;
        return 1;
    case SENSOR_PARAM_MGNT_CALIBRATION_DATA:
        if (size < CALIBRATION_DATA_SIZE)
            return 0;
        for (axis = 0; axis < 3; axis++)
        {
            memcpy(&calibration.low[axis], buffer + axis * 8, 4);
            memcpy(&calibration.high[axis], buffer + axis * 8 + 4, 4);
        }
        calibration.seen = buffer[24];
        memcpy(calibration.factory, buffer + 25, 2);
        *bytesWritten = CALIBRATION_DATA_SIZE;
        return 1;
    case SENSOR_PARAM_MGNT_RESET_CALIBRATION:
        calibration.seen = 0;
        memset(calibration.lastSpan, 0, sizeof calibration.lastSpan);
        *bytesWritten = 0;
        return 1;
    }
    return 0;
}

