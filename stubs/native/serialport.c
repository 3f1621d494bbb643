/*
 * Stand-in for the modem lines (DTR, RTS, CTS, DSR, ...) of the device's Bluetooth virtual serial
 * port (COMn:, 015's Printer). Here the port is a pseudo-terminal linked to the stand-in printer,
 * and a pseudo-terminal has none: Mono's SerialPort sets DTR and RTS when it opens the port and
 * fails with "Inappropriate ioctl for device". Preloaded into the program (LD_PRELOAD=libserialport.so),
 * this answers the modem-line calls (TIOCMGET, TIOCMSET, TIOCMBIS, TIOCMBIC) on a terminal that
 * has no modem lines from the lines it keeps for the descriptor, and passes every other call on.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

#define DESCRIPTORS 1024

static int lines[DESCRIPTORS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*next)(int, unsigned long, void *);
    va_list args;
    void *argument;
    int result;

    va_start(args, request);
    argument = va_arg(args, void *);
    va_end(args);
    if (next == NULL)
    {
        next = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    result = next(fd, request, argument);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) && fd >= 0 && fd < DESCRIPTORS
        && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC) && isatty(fd))
    {
        switch (request)
        {
        case TIOCMGET: *(int *)argument = lines[fd]; break;
        case TIOCMSET: lines[fd] = *(int *)argument; break;
        case TIOCMBIS: lines[fd] |= *(int *)argument; break;
        case TIOCMBIC: lines[fd] &= ~*(int *)argument; break;
        }
        result = 0;
    }
    return result;
}
