/* Stand-in for the Windows API's user32.dll (no Windows here): SendMessage delivers to the WinSearch-window
   stand-in, which reports the window, the message, wParam and lParam, and the text of the atom wParam names. */
#include "report.h"

EXPORT unsigned int SendMessage(void *hwnd, int msg, int wparam, int lparam)
{
    const char *atom = atom_text((unsigned int)wparam);
    report("user32.SendMessage hwnd=0x%lx%s msg=%d wParam=%d%s%s%s lParam=%d", (long)hwnd,
           (long)hwnd == HWND_WSMAIN ? " (WinSearch)" : "", msg, wparam,
           atom ? " (atom \"" : "", atom ? atom : "", atom ? "\")" : "", lparam);
    return 1;
}
