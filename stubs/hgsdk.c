/*
 * Stand-in for the partner's Honeygain SDK (hgsdk.dll, which the real program ships beside
 * DeskRest.exe), for the Linux test runs only. The test build compiles it into its output as
 * hgsdk.dll. It keeps whether it runs and gives an id made from the host name; it shares nothing.
 * Each call returns a negative number on error, as Addon expects.
 */
#include <stdio.h>
#include <string.h>
#include <unistd.h>

static int running;

int hgsdk_opt_in(void)
{
    return 0;
}

int hgsdk_start(const char *key, int *state)
{
    if (key == NULL || key[0] == '\0')
    {
        *state = 0;
        return -1;
    }
    running = 1;
    *state = running;
    return 0;
}

int hgsdk_stop(void)
{
    running = 0;
    return 0;
}

int hgsdk_identify(char *buffer, size_t *size)
{
    char host[256] = "";
    char id[272];
    gethostname(host, sizeof host - 1);
    snprintf(id, sizeof id, "hg-%s", host);
    size_t needed = strlen(id) + 1;
    if (buffer == NULL)
    {
        *size = needed;
        return 0;
    }
    if (*size < needed)
    {
        return -1;
    }
    memcpy(buffer, id, needed);
    *size = needed;
    return 0;
}
