/*
 * nudisk21-prepare: prepares the stand-in USB key of NuDisk21.c (see there) for a start or a test.
 *   nudisk21-prepare PASSWORD
 * writes the key file (NUDISK21_KEY, else NuDisk21.key beside libNuDisk21.so) with the password
 * (at most 8 characters) and an empty cluster, and prints the file's path.
 */
#include <stdio.h>
#include <string.h>

const char *nudisk21_PrepareKey(const char *password);

int main(int argc, char **argv)
{
    const char *path;
    if (argc != 2 || strlen(argv[1]) > 8)
    {
        fprintf(stderr, "usage: nudisk21-prepare PASSWORD (at most 8 characters)\n");
        return 2;
    }
    path = nudisk21_PrepareKey(argv[1]);
    if (path == NULL)
    {
        perror("nudisk21-prepare");
        return 1;
    }
    printf("%s\n", path);
    return 0;
}
