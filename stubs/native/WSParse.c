/* Stand-in for WinSearch's WSParse.dll: the WinSearch application window's handle. */
#include "report.h"

EXPORT void *GetApplicationWindowHandle(void)
{
    return (void *)HWND_WSPARSE;
}
