/*
 * Stand-in for the desktop's Shell32.dll: SHGetFileInfo, which Utilities.GetFileIcon
 * (Intermec.Components.UI) calls for a file's shell icon. The files on this machine carry no
 * shell icons, so it finds none and fails as the shell does for such a file; GetFileIcon then
 * returns null.
 */
#include <stdint.h>

int SHGetFileInfo(const char *path, uint32_t attributes, void *info, int infoSize, uint32_t flags)
{
    return 0;
}
