/*
 * Stand-in for the SmartSystems API (ssapi.dll) and the agent/server behind it, used by 001's
 * SS_API: SS_Init, SS_ConnectEX_W, SS_FileCopyW, SS_Disconnect.
 *
 * The agent connects to the server named by the device's iQueue setting, the registry value
 * HKLM\SOFTWARE\Intermec\IQueue ServerIP, read from Mono's registry store
 * ($MONO_REGISTRY_PATH, else /etc/mono/registry: LocalMachine/software/intermec/iqueue/values.xml).
 * - ServerIP is not an address of this machine: nothing answers, so the connect waits its
 *   timeout (seconds) and fails with ERROR_CONNECT_TIMEOUT.
 * - ServerIP is this machine: the server runs when SMARTSYSTEMS_SERVER_DIR names a folder, its
 *   disk. Without it nothing listens and the connect is refused.
 * SS_FileCopyW copies the device's file to the destination path on the server: the path with its
 * drive letter dropped and backslashes made slashes, under SMARTSYSTEMS_SERVER_DIR (missing
 * folders are made). Strings come as UTF-16 (CharSet.Unicode).
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <netdb.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/stat.h>
#include <unistd.h>

#define SS_OK 0u
#define SS_ERROR_NOT_INITIALISED 1u
#define SS_ERROR_CONNECT_REFUSED 2u
#define SS_ERROR_BAD_HANDLE 3u
#define SS_ERROR_FILE 4u
#define ERROR_CONNECT_TIMEOUT 0xC16E0030u

#define MODE_APPEND 0
#define MODE_OVERWRITE 1
#define MODE_NO_OVERWRITE 2

#define MAX_HANDLES 64

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int initialised;
static int open_handles[MAX_HANDLES];

/* UTF-16 from the caller to UTF-8; NULL gives "". */
static void to_utf8(const uint16_t *in, char *out, size_t size)
{
    size_t n = 0;
    while (in != NULL && *in != 0 && n + 4 < size)
    {
        uint32_t c = *in++;
        if (c >= 0xD800 && c < 0xDC00 && *in >= 0xDC00 && *in < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*in++ - 0xDC00);
        if (c < 0x80)
            out[n++] = (char)c;
        else if (c < 0x800)
        {
            out[n++] = (char)(0xC0 | (c >> 6));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
        else if (c < 0x10000)
        {
            out[n++] = (char)(0xE0 | (c >> 12));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            out[n++] = (char)(0xF0 | (c >> 18));
            out[n++] = (char)(0x80 | ((c >> 12) & 0x3F));
            out[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            out[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    out[n] = 0;
}

/* Device paths use backslashes. */
static void to_slashes(char *path)
{
    for (; *path; path++)
        if (*path == '\\')
            *path = '/';
}

/* The iQueue ServerIP value from Mono's registry store; 0 when it is missing or empty. */
static int read_server_ip(char *out, size_t size)
{
    const char *root = getenv("MONO_REGISTRY_PATH");
    char path[4096], text[8192];
    char *name, *start, *end;
    size_t length;
    FILE *file;

    snprintf(path, sizeof path, "%s/LocalMachine/software/intermec/iqueue/values.xml",
             root != NULL ? root : "/etc/mono/registry");
    file = fopen(path, "r");
    if (file == NULL)
        return 0;
    length = fread(text, 1, sizeof text - 1, file);
    fclose(file);
    text[length] = 0;

    name = strcasestr(text, "name=\"ServerIP\"");
    if (name == NULL || (start = strchr(name, '>')) == NULL || (end = strchr(++start, '<')) == NULL)
        return 0;
    length = (size_t)(end - start);
    if (length == 0 || length >= size)
        return 0;
    memcpy(out, start, length);
    out[length] = 0;
    return 1;
}

/* True when the address belongs to this machine: a socket can be bound to it. */
static int is_this_machine(const char *address)
{
    struct addrinfo hints, *found, *ai;
    int local = 0;

    memset(&hints, 0, sizeof hints);
    hints.ai_socktype = SOCK_DGRAM;
    if (getaddrinfo(address, NULL, &hints, &found) != 0)
        return 0;
    for (ai = found; ai != NULL && !local; ai = ai->ai_next)
    {
        int s = socket(ai->ai_family, SOCK_DGRAM, 0);
        if (s >= 0)
        {
            local = bind(s, ai->ai_addr, ai->ai_addrlen) == 0;
            close(s);
        }
    }
    freeaddrinfo(found);
    return local;
}

/* The server's disk, or NULL when no server runs here. */
static const char *server_dir(void)
{
    const char *dir = getenv("SMARTSYSTEMS_SERVER_DIR");
    struct stat st;
    return dir != NULL && *dir && stat(dir, &st) == 0 && S_ISDIR(st.st_mode) ? dir : NULL;
}

static int handle_open(int handle)
{
    int open;
    pthread_mutex_lock(&lock);
    open = handle > 0 && handle <= MAX_HANDLES && open_handles[handle - 1];
    pthread_mutex_unlock(&lock);
    return open;
}

/* Makes the folders above path. */
static void make_parents(char *path)
{
    char *p;
    for (p = path + 1; *p; p++)
    {
        if (*p == '/')
        {
            *p = 0;
            mkdir(path, 0777);
            *p = '/';
        }
    }
}

unsigned int SS_Init(const unsigned char *key, int keySize)
{
    pthread_mutex_lock(&lock);
    initialised = key != NULL && keySize > 0;
    pthread_mutex_unlock(&lock);
    return initialised ? SS_OK : SS_ERROR_NOT_INITIALISED;
}

unsigned int SS_ConnectEX_W(int *handle, const uint16_t *componentName, unsigned int timeOut,
                            const unsigned char *assetInfo, int assetInfoSize, void *callback,
                            unsigned int connectFlags)
{
    char server[256];
    int i;

    *handle = 0;
    if (!initialised)
        return SS_ERROR_NOT_INITIALISED;
    if (!read_server_ip(server, sizeof server))
        return SS_ERROR_CONNECT_REFUSED;
    if (!is_this_machine(server))
    {
        sleep(timeOut);
        return ERROR_CONNECT_TIMEOUT;
    }
    if (server_dir() == NULL)
        return SS_ERROR_CONNECT_REFUSED;

    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_HANDLES && open_handles[i]; i++)
        ;
    if (i < MAX_HANDLES)
    {
        open_handles[i] = 1;
        *handle = i + 1;
    }
    pthread_mutex_unlock(&lock);
    return *handle != 0 ? SS_OK : SS_ERROR_CONNECT_REFUSED;
}

unsigned int SS_FileCopyW(int handle, const uint16_t *sourceFileName, const uint16_t *destFileName,
                          const uint16_t *destDevice, unsigned char transferMode, unsigned char cost,
                          int timeToLive, const uint16_t *destComponent)
{
    char source[4096], dest[4096], target[8192], buffer[65536];
    const char *dir = server_dir();
    const char *relative;
    int in, out, flags;
    ssize_t n = 0;

    if (!handle_open(handle) || dir == NULL)
        return SS_ERROR_BAD_HANDLE;
    to_utf8(sourceFileName, source, sizeof source);
    to_utf8(destFileName, dest, sizeof dest);
    to_slashes(source);
    to_slashes(dest);

    relative = dest;
    if (relative[0] != 0 && relative[1] == ':')
        relative += 2;
    while (*relative == '/')
        relative++;
    snprintf(target, sizeof target, "%s/%s", dir, relative);
    make_parents(target);

    if (transferMode == MODE_APPEND)
        flags = O_WRONLY | O_CREAT | O_APPEND;
    else if (transferMode == MODE_OVERWRITE)
        flags = O_WRONLY | O_CREAT | O_TRUNC;
    else
        flags = O_WRONLY | O_CREAT | O_EXCL;

    in = open(source, O_RDONLY);
    if (in < 0)
        return SS_ERROR_FILE;
    out = open(target, flags, 0666);
    if (out < 0)
    {
        close(in);
        return SS_ERROR_FILE;
    }
    while ((n = read(in, buffer, sizeof buffer)) > 0)
        if (write(out, buffer, (size_t)n) != n)
        {
            n = -1;
            break;
        }
    close(in);
    close(out);
    return n == 0 ? SS_OK : SS_ERROR_FILE;
}

unsigned int SS_Disconnect(int handle)
{
    if (!handle_open(handle))
        return SS_ERROR_BAD_HANDLE;
    pthread_mutex_lock(&lock);
    open_handles[handle - 1] = 0;
    pthread_mutex_unlock(&lock);
    return SS_OK;
}
