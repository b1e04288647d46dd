/*
 * Stand-in for lib/CalsazaDiskDLL.dll, the reading box's native disk library, for machines
 * without the box. A plugged box is a folder BOXES/<drive letter>/, BOXES being the folder named
 * by the environment variable CALSAZA_BOXES, else ./boxes:
 *   serial     the box's serial number
 *   capacity   optional: the hidden area's size in MB (7680 when missing)
 *   hidden/    the hidden area
 *   cdrom/     receives the images written to the CD-ROM area
 * Removing the folder unplugs the box. Windows paths from the program are read with '/'.
 */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define SERIAL_MAX 14

static const char *boxes(void)
{
    const char *dir = getenv("CALSAZA_BOXES");
    return dir && *dir ? dir : "./boxes";
}

static void slashes(char *path)
{
    for (; *path; path++)
        if (*path == '\\') *path = '/';
}

/* BOXES/<letter>/<area>/<name>, name read with '/'. */
static void box_path(char *out, size_t size, char letter, const char *area, const char *name)
{
    snprintf(out, size, "%s/%c/%s%s%s", boxes(), letter, area, *name ? "/" : "", name);
    slashes(out);
}

static int box_exists(char letter)
{
    char path[4096];
    struct stat st;
    box_path(path, sizeof path, letter, "serial", "");
    return stat(path, &st) == 0;
}

static void make_parents(char *path)
{
    for (char *p = path + 1; *p; p++)
    {
        if (*p != '/') continue;
        *p = 0;
        mkdir(path, 0755);
        *p = '/';
    }
}

static int copy_file(const char *from, const char *to)
{
    FILE *in = fopen(from, "rb");
    if (!in) return 0;
    FILE *out = fopen(to, "wb");
    if (!out)
    {
        fclose(in);
        return 0;
    }
    char buffer[65536];
    size_t n;
    int ok = 1;
    while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
        if (fwrite(buffer, 1, n, out) != n) ok = 0;
    fclose(in);
    if (fclose(out) != 0) ok = 0;
    return ok;
}

/* Bytes under path; with remove, each file and folder is deleted once counted. */
static long long walk(const char *path, int remove)
{
    struct stat st;
    if (lstat(path, &st) != 0) return 0;
    long long total = S_ISDIR(st.st_mode) ? 0 : st.st_size;
    if (S_ISDIR(st.st_mode))
    {
        DIR *dir = opendir(path);
        struct dirent *entry;
        char child[4096];
        while (dir && (entry = readdir(dir)) != NULL)
        {
            if (!strcmp(entry->d_name, ".") || !strcmp(entry->d_name, "..")) continue;
            snprintf(child, sizeof child, "%s/%s", path, entry->d_name);
            total += walk(child, remove);
        }
        if (dir) closedir(dir);
        if (remove) rmdir(path);
    }
    else if (remove)
    {
        unlink(path);
    }
    return total;
}

static int remove_tree(const char *path)
{
    struct stat st;
    if (lstat(path, &st) != 0) return 0;
    walk(path, 1);
    return lstat(path, &st) != 0;
}

static double capacity_mb(char letter)
{
    char path[4096];
    double mb = 7680;
    box_path(path, sizeof path, letter, "capacity", "");
    FILE *f = fopen(path, "r");
    if (f)
    {
        if (fscanf(f, "%lf", &mb) != 1) mb = 7680;
        fclose(f);
    }
    return mb;
}

/* Writes the letters of the plugged boxes and returns how many. */
int CALSAZA_GetDiskLetters(char *letters)
{
    int count = 0;
    DIR *dir = opendir(boxes());
    struct dirent *entry;
    while (dir && (entry = readdir(dir)) != NULL && count < 26)
    {
        char letter = entry->d_name[0];
        if (entry->d_name[1] == 0 && letter >= 'A' && letter <= 'Z' && box_exists(letter))
            letters[count++] = letter;
    }
    if (dir) closedir(dir);
    letters[count] = 0;
    return count;
}

/* Copies the serial (at most SERIAL_MAX characters) into sn. */
int CALSAZA_GetSerialNumber(char letter, char *sn)
{
    char path[4096], text[256] = "";
    sn[0] = 0;
    box_path(path, sizeof path, letter, "serial", "");
    FILE *f = fopen(path, "r");
    if (!f) return 0;
    if (!fgets(text, sizeof text, f)) text[0] = 0;
    fclose(f);
    text[strcspn(text, "\r\n")] = 0;
    if (strlen(text) == 0 || strlen(text) > SERIAL_MAX) return 0;
    strcpy(sn, text);
    return 1;
}

/* Copies the local file into the hidden area under fileName. */
int CALSAZA_WriteDataToHidden(char letter, const char *filePathName, const char *fileName)
{
    char from[4096], to[4096];
    if (!box_exists(letter)) return 0;
    snprintf(from, sizeof from, "%s", filePathName);
    slashes(from);
    box_path(to, sizeof to, letter, "hidden", fileName);
    make_parents(to);
    return copy_file(from, to);
}

/* Copies fileName out of the hidden area to the local path. */
int CALSAZA_ReadDataFromHidden(char letter, const char *filePathName, const char *fileName)
{
    char from[4096], to[4096];
    if (!box_exists(letter)) return 0;
    box_path(from, sizeof from, letter, "hidden", fileName);
    snprintf(to, sizeof to, "%s", filePathName);
    slashes(to);
    return copy_file(from, to);
}

/* Deletes a file of the hidden area, or a folder when the name ends with a separator. */
int CALSAZA_DeleteDataInHidden(char letter, const char *fileName)
{
    char path[4096];
    size_t length = strlen(fileName);
    if (!box_exists(letter) || length == 0) return 0;
    box_path(path, sizeof path, letter, "hidden", fileName);
    if (fileName[length - 1] == '\\' || fileName[length - 1] == '/')
    {
        path[strlen(path) - 1] = 0;
        return remove_tree(path);
    }
    return unlink(path) == 0;
}

int CALSAZA_FSCheckFileExist(char letter, const char *fileName)
{
    char path[4096];
    struct stat st;
    if (!box_exists(letter)) return 0;
    box_path(path, sizeof path, letter, "hidden", fileName);
    return stat(path, &st) == 0 && S_ISREG(st.st_mode);
}

/* Copies the image into the CD-ROM area under its own name. */
int CALSAZA_WriteToCDROM(char letter, const char *filePathName)
{
    char from[4096], to[4096];
    if (!box_exists(letter)) return 0;
    snprintf(from, sizeof from, "%s", filePathName);
    slashes(from);
    const char *name = strrchr(from, '/');
    box_path(to, sizeof to, letter, "cdrom", name ? name + 1 : from);
    make_parents(to);
    return copy_file(from, to);
}

/* Free bytes of the hidden area: its capacity less what it holds. */
long long CALSAZA_FSGetTotalFreeSize(char letter)
{
    char path[4096];
    if (!box_exists(letter)) return 0;
    box_path(path, sizeof path, letter, "hidden", "");
    long long free = (long long)(capacity_mb(letter) * 1024 * 1024) - walk(path, 0);
    return free > 0 ? free : 0;
}

/* The hidden area's size in MB. */
float CALSAZA_DoGetDiskCurrentResvAreaSize(char letter)
{
    return box_exists(letter) ? (float)capacity_mb(letter) : 0;
}

/* Empties the hidden area. */
int CALSAZA_FSInit(char letter)
{
    char path[4096];
    if (!box_exists(letter)) return 0;
    box_path(path, sizeof path, letter, "hidden", "");
    remove_tree(path);
    return mkdir(path, 0755) == 0;
}
