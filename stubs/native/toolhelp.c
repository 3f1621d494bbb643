/*
 * Stand-in for the device OS's toolhelp.dll: the process snapshot calls of 027 ValidateComponents
 * (RunningProcesses). A snapshot lists this machine's processes by their program name, read from
 * /proc/<pid>/cmdline; a Mono process is listed by the .exe it runs. The handle is a small number
 * (the caller reads it with IntPtr.ToInt32).
 */
#include <ctype.h>
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define SNAPSHOTS 8
#define MAX_PATH 260
#define EXE_NAME_OFFSET 36
#define INVALID_HANDLE_VALUE ((void *)-1)

typedef struct
{
    int used;
    int count;
    int next;
    char (*names)[MAX_PATH];
} Snapshot;

static Snapshot snapshots[SNAPSHOTS];

static const char *base_name(const char *path)
{
    const char *slash = strrchr(path, '/');
    return slash ? slash + 1 : path;
}

/* The program name of a process: argv[0], or for mono the first argument ending in .exe. */
static int program_name(const char *pid, char *name)
{
    char path[64], cmdline[4096];
    snprintf(path, sizeof path, "/proc/%s/cmdline", pid);
    FILE *f = fopen(path, "rb");
    if (!f)
        return 0;
    size_t n = fread(cmdline, 1, sizeof cmdline - 1, f);
    fclose(f);
    if (n == 0)
        return 0;
    cmdline[n] = '\0';
    const char *program = base_name(cmdline);
    if (strncmp(program, "mono", 4) == 0)
    {
        for (char *arg = cmdline + strlen(cmdline) + 1; arg < cmdline + n; arg += strlen(arg) + 1)
        {
            size_t len = strlen(arg);
            if (len > 4 && strcasecmp(arg + len - 4, ".exe") == 0)
            {
                program = base_name(arg);
                break;
            }
        }
    }
    snprintf(name, MAX_PATH, "%s", program);
    return 1;
}

void *CreateToolhelp32Snapshot(unsigned int flags, unsigned int processId)
{
    for (int i = 0; i < SNAPSHOTS; i++)
    {
        if (snapshots[i].used)
            continue;
        Snapshot *s = &snapshots[i];
        DIR *proc = opendir("/proc");
        if (!proc)
            return INVALID_HANDLE_VALUE;
        struct dirent *entry;
        s->count = s->next = 0;
        s->names = NULL;
        while ((entry = readdir(proc)) != NULL)
        {
            if (!isdigit((unsigned char)entry->d_name[0]))
                continue;
            s->names = realloc(s->names, (s->count + 1) * sizeof *s->names);
            if (program_name(entry->d_name, s->names[s->count]))
                s->count++;
        }
        closedir(proc);
        s->used = 1;
        return (void *)(long)(i + 1);
    }
    return INVALID_HANDLE_VALUE;
}

int CloseToolhelp32Snapshot(void *handle)
{
    long i = (long)handle - 1;
    if (i < 0 || i >= SNAPSHOTS || !snapshots[i].used)
        return 0;
    free(snapshots[i].names);
    snapshots[i].used = 0;
    return 1;
}

/* Fills the PROCESSENTRY32 the caller passes: the name, in UTF-16, at offset 36. */
int Process32Next(void *handle, unsigned char *entry)
{
    long i = (long)handle - 1;
    if (i < 0 || i >= SNAPSHOTS || !snapshots[i].used || snapshots[i].next >= snapshots[i].count)
        return 0;
    const char *name = snapshots[i].names[snapshots[i].next++];
    unsigned char *exeFile = entry + EXE_NAME_OFFSET;
    memset(exeFile, 0, MAX_PATH * 2);
    for (int c = 0; name[c] && c < MAX_PATH - 1; c++)
        exeFile[c * 2] = (unsigned char)name[c];
    return 1;
}

int Process32First(void *handle, unsigned char *entry)
{
    long i = (long)handle - 1;
    if (i < 0 || i >= SNAPSHOTS || !snapshots[i].used)
        return 0;
    snapshots[i].next = 0;
    return Process32Next(handle, entry);
}
