/*
 * Stand-in for NuDisk21.dll, the driver of the USB key ("密码管家") that Seal.SoftDog.Dal.DSoftDog calls.
 * Built by the build with gcc into libNuDisk21.so; Seal.SoftDog.dll.config maps NuDisk21.dll to it (Mono dllmap).
 *
 * The key is a file: its 8-byte password, then its cluster of 4097 bytes. The file's path is the
 * environment variable NUDISK21_KEY, else NuDisk21.key beside this library (the program's folder).
 * No file means no key plugged in. The cells (8 bytes each, numbers 0-200) are the cluster's
 * first bytes: cell n is cluster bytes 8n..8n+7, as DSoftDog's two ways of reading lay them out.
 * Reads and writes fail until fx_DetectKey was given the key's password; fx_CloseKey ends that.
 * A password is taken as 8 bytes (shorter ones padded with zero bytes).
 *
 * The callers hand managed byte[] arrays, shorter than a cluster at times. The runtime passes the address
 * of the pinned array's first element; the native-sized word just before it holds the array's length
 * (Mono's MonoArray max_length, .NET's length field). No more bytes than that are read or written.
 * nudisk21_PrepareKey (used by nudisk21-prepare) makes a key with a password and an empty cluster.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define PASSWORD_SIZE 8
#define CLUSTER_SIZE 4097
#define CELL_SIZE 8
#define CELL_COUNT 201

typedef struct
{
    unsigned char password[PASSWORD_SIZE];
    unsigned char cluster[CLUSTER_SIZE];
} Key;

static int opened = 0;

static size_t array_length(const void *elements, size_t most)
{
    size_t length;
    if (elements == NULL)
    {
        return 0;
    }
    length = ((const size_t *)elements)[-1];
    return length < most ? length : most;
}

static const char *key_path(void)
{
    static char path[4096];
    const char *set = getenv("NUDISK21_KEY");
    Dl_info info;
    const char *slash;
    if (set != NULL && set[0] != '\0')
    {
        return set;
    }
    if (dladdr((void *)key_path, &info) != 0 && info.dli_fname != NULL && (slash = strrchr(info.dli_fname, '/')) != NULL)
    {
        snprintf(path, sizeof(path), "%.*s/NuDisk21.key", (int)(slash - info.dli_fname), info.dli_fname);
        return path;
    }
    return "NuDisk21.key";
}

static int load(Key *key)
{
    FILE *file = fopen(key_path(), "rb");
    size_t read;
    if (file == NULL)
    {
        return 0;
    }
    read = fread(key, 1, sizeof(Key), file);
    fclose(file);
    return read == sizeof(Key);
}

static int save(const Key *key)
{
    FILE *file = fopen(key_path(), "wb");
    int written;
    if (file == NULL)
    {
        return 0;
    }
    written = fwrite(key, 1, sizeof(Key), file) == sizeof(Key);
    return fclose(file) == 0 && written;
}

static void take_password(const unsigned char *given, size_t length, unsigned char *password)
{
    memset(password, 0, PASSWORD_SIZE);
    if (given != NULL)
    {
        memcpy(password, given, length < PASSWORD_SIZE ? length : PASSWORD_SIZE);
    }
}

static int password_is(const Key *key, const unsigned char *given)
{
    unsigned char password[PASSWORD_SIZE];
    take_password(given, array_length(given, PASSWORD_SIZE), password);
    return memcmp(key->password, password, PASSWORD_SIZE) == 0;
}

/* Finds the key and opens it when the password is right (a BOOL). */
int fx_DetectKey(const unsigned char *password)
{
    Key key;
    opened = load(&key) && password_is(&key, password);
    return opened;
}

void fx_CloseKey(void)
{
    opened = 0;
}

/* Sets a new password when the old one is right: 1, else 0. */
int fx_ChangeKey(const unsigned char *oldPassword, const unsigned char *newPassword)
{
    Key key;
    if (!load(&key) || !password_is(&key, oldPassword))
    {
        return 0;
    }
    take_password(newPassword, array_length(newPassword, PASSWORD_SIZE), key.password);
    return save(&key);
}

/* Reads cell address into buffer: the bytes read, 0 on failure. */
int fx_KeyRead(unsigned char *buffer, int address)
{
    Key key;
    size_t length = array_length(buffer, CELL_SIZE);
    if (!opened || address < 0 || address >= CELL_COUNT || !load(&key))
    {
        return 0;
    }
    memcpy(buffer, key.cluster + address * CELL_SIZE, length);
    return CELL_SIZE;
}

/* Writes buffer into cell address (missing bytes as zero): the bytes written, 0 on failure. */
int fx_KeyWrite(const unsigned char *buffer, int address)
{
    Key key;
    size_t length = array_length(buffer, CELL_SIZE);
    if (!opened || address < 0 || address >= CELL_COUNT || !load(&key))
    {
        return 0;
    }
    memset(key.cluster + address * CELL_SIZE, 0, CELL_SIZE);
    memcpy(key.cluster + address * CELL_SIZE, buffer, length);
    return save(&key) ? CELL_SIZE : 0;
}

/* Reads the cluster into buffer: the bytes read, 0 on failure. */
int fx_ReadCluster(unsigned char *buffer, int cluster)
{
    Key key;
    if (!opened || cluster != 0 || !load(&key))
    {
        return 0;
    }
    memcpy(buffer, key.cluster, array_length(buffer, CLUSTER_SIZE));
    return CLUSTER_SIZE;
}

/* Writes the cluster whole: buffer's bytes, the rest zero. The bytes written, 0 on failure. */
int fx_WriteCluster(const unsigned char *buffer, int cluster)
{
    Key key;
    if (!opened || cluster != 0 || !load(&key))
    {
        return 0;
    }
    memset(key.cluster, 0, CLUSTER_SIZE);
    memcpy(key.cluster, buffer, array_length(buffer, CLUSTER_SIZE));
    return save(&key) ? CLUSTER_SIZE : 0;
}

/* Makes the key file: the given password (at most 8 bytes), an empty cluster. Its path, or NULL. */
const char *nudisk21_PrepareKey(const char *password)
{
    Key key;
    memset(&key, 0, sizeof(key));
    take_password((const unsigned char *)password, strlen(password), key.password);
    opened = 0;
    return save(&key) ? key_path() : NULL;
}
