/*
 * Stand-in for the device's Wi-Fi radio library 80211api.dll: RadioConnect, RadioDisconnect,
 * GetBSSID and GetRSSI, with which 019's Cartographer records the access point it is associated
 * with and its signal strength. The access points come from the text file that the environment
 * variable WIFI_ACCESS_POINTS_FILE names, one a line ('#' starts a comment):
 *     <milliseconds> <BSSID> <RSSI in dBm>      e.g.  0 00-1A-2B-3C-4D-5E -48
 * The milliseconds count from RadioConnect; the radio is then associated with the access point
 * of the last line whose time has come. Without the file, before the first line and after
 * RadioDisconnect it is associated with none, and GetBSSID and GetRSSI fail.
 */
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define ERROR_SUCCESS 0
#define ERROR_NOT_CONNECTED 2250
#define LINES 1024
#define BSSID_LENGTH 32

typedef struct
{
    long ms;
    char bssid[BSSID_LENGTH];
    int rssi;
} AccessPoint;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static AccessPoint points[LINES];
static int count;
static int connected;
static struct timespec connectedAt;

static long Elapsed(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (now.tv_sec - connectedAt.tv_sec) * 1000 + (now.tv_nsec - connectedAt.tv_nsec) / 1000000;
}

/* The access point the radio is associated with now, or NULL. Called with the lock held. */
static AccessPoint *Current(void)
{
    AccessPoint *current = NULL;
    if (!connected)
        return NULL;
    long elapsed = Elapsed();
    for (int i = 0; i < count; i++)
        if (points[i].ms <= elapsed)
            current = &points[i];
    return current;
}

unsigned int RadioConnect(void)
{
    const char *file = getenv("WIFI_ACCESS_POINTS_FILE");
    char line[256];
    pthread_mutex_lock(&lock);
    count = 0;
    FILE *f = file ? fopen(file, "r") : NULL;
    if (f)
    {
        while (count < LINES && fgets(line, sizeof line, f))
        {
            AccessPoint *p = &points[count];
            if (line[0] != '#' && sscanf(line, "%ld %31s %d", &p->ms, p->bssid, &p->rssi) == 3)
                count++;
        }
        fclose(f);
    }
    clock_gettime(CLOCK_MONOTONIC, &connectedAt);
    connected = 1;
    pthread_mutex_unlock(&lock);
    return ERROR_SUCCESS;
}

unsigned int RadioDisconnect(void)
{
    pthread_mutex_lock(&lock);
    connected = 0;
    pthread_mutex_unlock(&lock);
    return ERROR_SUCCESS;
}

/* The BSSID as text into the caller's buffer (a StringBuilder of 128 characters). */
unsigned int GetBSSID(char *bssid)
{
    pthread_mutex_lock(&lock);
    AccessPoint *current = Current();
    if (current)
        strcpy(bssid, current->bssid);
    pthread_mutex_unlock(&lock);
    return current ? ERROR_SUCCESS : ERROR_NOT_CONNECTED;
}

unsigned int GetRSSI(int *signalStrength)
{
    pthread_mutex_lock(&lock);
    AccessPoint *current = Current();
    if (current)
        *signalStrength = current->rssi;
    pthread_mutex_unlock(&lock);
    return current ? ERROR_SUCCESS : ERROR_NOT_CONNECTED;
}
