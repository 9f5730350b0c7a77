/* Stand-in for WinSearch's SytaNexUtil.dll: WinSearch's libraries are there unless WS_LIBRARIES_ABSENT=1. */
#include <stdlib.h>
#include <string.h>
#include "report.h"

EXPORT int LoadWSWordLibraries(void)
{
    const char *absent = getenv("WS_LIBRARIES_ABSENT");
    int loaded = !(absent && strcmp(absent, "1") == 0);
    report("SytaNexUtil.LoadWSWordLibraries -> %d", loaded);
    return loaded;
}
