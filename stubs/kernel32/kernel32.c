/*
 * Stand-in for the four kernel32.dll entry points that pelretix.Libs.WinApi.Kernel32 declares,
 * for running the programs under Mono on Linux (not Windows' kernel32). Mono maps kernel32.dll
 * to the process itself (/etc/mono/config), so this library is loaded with LD_PRELOAD.
 *
 * A file ID is the file's 8-byte Linux file handle (name_to_handle_at), which open_by_handle_at
 * turns back into the file under its current name, and which is stale once the file is removed.
 * Handles made here are not file descriptors, since Mono cannot close what it did not open and a
 * descriptor would keep a removed file alive: each holds the path it stands for, in a small ring
 * of slots, as a value below -1. A non-negative handle is a descriptor of Mono's own (FileStream).
 * Failures set errno to the Windows error code, which Mono's SetLastError picks up.
 */
#define _GNU_SOURCE
#include <errno.h>
#include <fcntl.h>
#include <iconv.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define INVALID_HANDLE_VALUE ((intptr_t)-1)
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define FILE_ATTRIBUTE_READONLY 0x01
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80
#define SLOTS 64

typedef struct { uint32_t low, high; } FILETIME;

typedef struct {
    uint32_t FileAttributes;
    FILETIME CreationTime, LastAccessTime, LastWriteTime;
    uint32_t VolumeSerialNumber, FileSizeHigh, FileSizeLow, NumberOfLinks, FileIndexHigh, FileIndexLow;
} BY_HANDLE_FILE_INFORMATION;

typedef struct {
    uint32_t dwSize;
    uint32_t Type;
    union { int64_t FileId; unsigned char ObjectId[16]; } u;
} FILE_ID_DESCRIPTOR;

/* Room for any file system's handle. */
typedef struct { struct file_handle fh; unsigned char bytes[MAX_HANDLE_SZ]; } HANDLE_BUFFER;

static char slots[SLOTS][PATH_MAX];
static unsigned next_slot;

static int windows_error(int err)
{
    switch (err) {
    case ENOENT: case ENOTDIR: return ERROR_FILE_NOT_FOUND;
    case EACCES: case EPERM: return ERROR_ACCESS_DENIED;
    case ESTALE: case EINVAL: return ERROR_INVALID_PARAMETER;
    default: return err;
    }
}

static intptr_t fail(int winerr)
{
    errno = winerr;
    return INVALID_HANDLE_VALUE;
}

static intptr_t new_handle(const char *path)
{
    unsigned slot = __atomic_fetch_add(&next_slot, 1, __ATOMIC_RELAXED) % SLOTS;
    snprintf(slots[slot], PATH_MAX, "%s", path);
    return -2 - (intptr_t)slot;
}

/* The path that a handle stands for: a slot's, or a descriptor's current one. */
static int handle_path(intptr_t h, char *path)
{
    if (h < -1 && -2 - h < SLOTS) {
        snprintf(path, PATH_MAX, "%s", slots[-2 - h]);
        return 0;
    }
    if (h < 0)
        return -1;
    char link[64];
    snprintf(link, sizeof link, "/proc/self/fd/%ld", (long)h);
    ssize_t n = readlink(link, path, PATH_MAX - 1);
    if (n < 0)
        return -1;
    path[n] = 0;
    return 0;
}

static size_t convert(const char *to, const char *from, const void *in, size_t inlen, void *out, size_t outlen)
{
    iconv_t cd = iconv_open(to, from);
    char *ip = (char *)in, *op = out;
    size_t left = outlen;
    iconv(cd, &ip, &inlen, &op, &left);
    iconv_close(cd);
    return outlen - left;
}

static FILETIME filetime(struct timespec t)
{
    uint64_t v = ((uint64_t)t.tv_sec + 11644473600ULL) * 10000000ULL + t.tv_nsec / 100;
    FILETIME f = { (uint32_t)v, (uint32_t)(v >> 32) };
    return f;
}

/* Opens an existing file or directory (a volume root, for OpenFileById). */
intptr_t CreateFileW(const uint16_t *name, uint32_t access, uint32_t share, void *security,
                     uint32_t disposition, uint32_t flags, intptr_t template_file)
{
    char path[PATH_MAX] = { 0 };
    size_t len = 0;
    while (name[len])
        len++;
    convert("UTF-8", "UTF-16LE", name, len * 2, path, PATH_MAX - 1);
    int fd = open(path, O_PATH);
    if (fd < 0)
        return fail(windows_error(errno));
    close(fd);
    return new_handle(path);
}

intptr_t OpenFileById(intptr_t volume, FILE_ID_DESCRIPTOR *id, uint32_t access, uint32_t share,
                      void *security, uint32_t flags)
{
    char path[PATH_MAX];
    if (id->Type != 0 || handle_path(volume, path) < 0)
        return fail(ERROR_INVALID_PARAMETER);
    int mount_fd = open(path, O_RDONLY | O_DIRECTORY);
    if (mount_fd < 0)
        return fail(windows_error(errno));

    /* The volume's own handle gives the handle type of its file system. */
    HANDLE_BUFFER h;
    int mount_id;
    h.fh.handle_bytes = MAX_HANDLE_SZ;
    int fd = -1;
    if (name_to_handle_at(mount_fd, "", &h.fh, &mount_id, AT_EMPTY_PATH) == 0) {
        h.fh.handle_bytes = sizeof id->u.FileId;
        memcpy(h.fh.f_handle, &id->u.FileId, sizeof id->u.FileId);
        fd = open_by_handle_at(mount_fd, &h.fh, O_PATH);
    }
    int err = errno;
    close(mount_fd);
    if (fd < 0)
        return fail(windows_error(err));
    int found = handle_path(fd, path);
    close(fd);
    return found < 0 ? fail(ERROR_INVALID_PARAMETER) : new_handle(path);
}

uint32_t GetFinalPathNameByHandleW(intptr_t h, uint16_t *buffer, uint32_t size, uint32_t flags)
{
    char path[PATH_MAX], prefixed[PATH_MAX + 4];
    uint16_t wide[PATH_MAX + 4];
    if (handle_path(h, path) < 0) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    snprintf(prefixed, sizeof prefixed, "\\\\?\\%s", path);
    uint32_t len = convert("UTF-16LE", "UTF-8", prefixed, strlen(prefixed), wide, sizeof wide) / 2;
    if (len >= size)
        return len + 1;
    memcpy(buffer, wide, len * 2);
    buffer[len] = 0;
    return len;
}

int GetFileInformationByHandle(intptr_t h, BY_HANDLE_FILE_INFORMATION *info)
{
    char path[PATH_MAX];
    struct stat st;
    HANDLE_BUFFER fh;
    int mount_id;
    fh.fh.handle_bytes = MAX_HANDLE_SZ;
    if (handle_path(h, path) < 0 || stat(path, &st) < 0
        || name_to_handle_at(AT_FDCWD, path, &fh.fh, &mount_id, 0) < 0
        || fh.fh.handle_bytes != sizeof(uint64_t)) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    uint64_t index;
    memcpy(&index, fh.fh.f_handle, sizeof index);
    info->FileAttributes = (S_ISDIR(st.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : 0)
                         | (st.st_mode & S_IWUSR ? 0 : FILE_ATTRIBUTE_READONLY);
    if (!info->FileAttributes)
        info->FileAttributes = FILE_ATTRIBUTE_NORMAL;
    info->CreationTime = filetime(st.st_ctim);
    info->LastAccessTime = filetime(st.st_atim);
    info->LastWriteTime = filetime(st.st_mtim);
    info->VolumeSerialNumber = (uint32_t)st.st_dev;
    info->FileSizeHigh = (uint32_t)((uint64_t)st.st_size >> 32);
    info->FileSizeLow = (uint32_t)st.st_size;
    info->NumberOfLinks = (uint32_t)st.st_nlink;
    info->FileIndexHigh = (uint32_t)(index >> 32);
    info->FileIndexLow = (uint32_t)index;
    return 1;
}
