/*
 * Stand-in for the device OS's iphlpapi.dll ICMP calls used by NetworkTools.Ping:
 * IcmpCreateFile, IcmpSendEcho, IcmpCloseHandle. It sends a real ICMP echo through the host's
 * ping socket (SOCK_DGRAM, IPPROTO_ICMP, when net.ipv4.ping_group_range allows it) or else a raw
 * socket (root), and waits for the reply.
 */
#include <netinet/in.h>
#include <netinet/ip_icmp.h>
#include <poll.h>
#include <stdint.h>
#include <string.h>
#include <sys/socket.h>
#include <time.h>
#include <unistd.h>

/* The caller's Options and Echo_Reply structures. */
typedef struct
{
    unsigned char TimeToLive;
    unsigned char Tos;
    unsigned char Flags;
    unsigned char OptionsSize;
    void *OptionsData;
} Options;

typedef struct
{
    int32_t Address;
    int32_t Status;
    int32_t RoundTripTime;
    int16_t DataSize;
    int16_t Reserved;
    void *DataPtr;
    Options Options;
    char Data[250];
} Echo_Reply;

static long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

static uint16_t checksum(const unsigned char *data, size_t size)
{
    uint32_t sum = 0;
    size_t i;
    for (i = 0; i + 1 < size; i += 2)
        sum += (uint32_t)(data[i] | data[i + 1] << 8);
    if (size & 1)
        sum += data[size - 1];
    while (sum >> 16)
        sum = (sum & 0xFFFF) + (sum >> 16);
    return (uint16_t)~sum;
}

/* The handle is a ping or raw socket; -1 (INVALID_HANDLE_VALUE) when neither can be had. */
intptr_t IcmpCreateFile(void)
{
    int s = socket(AF_INET, SOCK_DGRAM, IPPROTO_ICMP);
    return s >= 0 ? s : socket(AF_INET, SOCK_RAW, IPPROTO_ICMP);
}

int IcmpCloseHandle(intptr_t handle)
{
    return close((int)handle) == 0;
}

/* Returns the number of replies: 1 when the address answered within timeOut ms, else 0. */
int IcmpSendEcho(intptr_t handle, int32_t destinationAddress, const char *requestData,
                 int16_t requestSize, Options *requestOptions, Echo_Reply *reply, int replySize,
                 int timeOut)
{
    unsigned char packet[sizeof(struct icmphdr) + 1024], answer[sizeof(struct icmphdr) + 1024];
    struct icmphdr *header = (struct icmphdr *)packet;
    struct sockaddr_in to;
    struct pollfd pfd;
    size_t size = (size_t)(requestSize < 1024 ? requestSize : 1024);
    long start = now_ms(), left;
    int s = (int)handle, type = 0;
    socklen_t typeSize = sizeof type;

    /* A raw socket needs the identifier and checksum; a ping socket sets both itself. */
    getsockopt(s, SOL_SOCKET, SO_TYPE, &type, &typeSize);
    memset(packet, 0, sizeof packet);
    header->type = ICMP_ECHO;
    header->un.echo.sequence = htons((uint16_t)start);
    memcpy(packet + sizeof *header, requestData, size);
    if (type == SOCK_RAW)
    {
        header->un.echo.id = htons((uint16_t)getpid());
        header->checksum = checksum(packet, sizeof *header + size);
    }
    memset(&to, 0, sizeof to);
    to.sin_family = AF_INET;
    to.sin_addr.s_addr = (uint32_t)destinationAddress;
    if (requestOptions != NULL && requestOptions->TimeToLive != 0)
    {
        int ttl = requestOptions->TimeToLive;
        setsockopt(s, IPPROTO_IP, IP_TTL, &ttl, sizeof ttl);
    }
    if (sendto(s, packet, sizeof *header + size, 0, (struct sockaddr *)&to, sizeof to) < 0)
        return 0;

    pfd.fd = s;
    pfd.events = POLLIN;
    while ((left = timeOut - (now_ms() - start)) > 0 && poll(&pfd, 1, (int)left) > 0)
    {
        struct sockaddr_in from;
        socklen_t fromSize = sizeof from;
        ssize_t n = recvfrom(s, answer, sizeof answer, 0, (struct sockaddr *)&from, &fromSize);
        /* A raw socket hands over the IP header too. */
        size_t skip = type == SOCK_RAW && n > 0 ? (size_t)(answer[0] & 0x0F) * 4 : 0;
        struct icmphdr *got = (struct icmphdr *)(answer + skip);
        n -= (ssize_t)skip;
        if (n >= (ssize_t)sizeof *got && got->type == ICMP_ECHOREPLY
            && got->un.echo.sequence == header->un.echo.sequence
            && (type != SOCK_RAW || got->un.echo.id == header->un.echo.id)
            && from.sin_addr.s_addr == to.sin_addr.s_addr)
        {
            memset(reply, 0, sizeof *reply < (size_t)replySize ? sizeof *reply : (size_t)replySize);
            reply->Address = (int32_t)from.sin_addr.s_addr;
            reply->Status = 0;
            reply->RoundTripTime = (int32_t)(now_ms() - start);
            reply->DataSize = (int16_t)(n - (ssize_t)sizeof *got);
            return 1;
        }
    }
    return 0;
}
