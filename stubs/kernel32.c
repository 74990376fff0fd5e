/*
 * Stand-in for Windows' kernel32.dll, for the Linux test runs only.
 * The test build compiles it into its output as kernel32.dll.so, the name .NET probes for
 * "kernel32.dll" here, so that Module and Addon load the hgsdk stand-in unchanged.
 * It offers the three calls they make, over dlopen, dlsym and dlclose.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stddef.h>

void *LoadLibrary(const char *name)
{
    void *module = dlopen(name, RTLD_NOW | RTLD_LOCAL);
    if (module == NULL)
    {
        errno = ENOENT;
    }
    return module;
}

void *GetProcAddress(void *module, const char *name)
{
    void *address = dlsym(module, name);
    if (address == NULL)
    {
        errno = ENOENT;
    }
    return address;
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
