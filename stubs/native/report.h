/* Shared by the stand-ins for WinSearch's native DLLs and the Windows API (no WinSearch, no Windows here). */
#ifndef REPORT_H
#define REPORT_H

#define EXPORT __attribute__((visibility("default")))

/* window handles the stand-ins answer */
#define HWND_MSWORD    0x2001
#define HWND_WSMAIN    0x2002
#define HWND_WSPARSE   0x2003

/* one line a call, to the file WS_STUB_LOG names (stderr when unset) */
void report(const char *fmt, ...);

/* the atom table kept by the kernel32 stand-in */
const char *atom_text(unsigned int atom);

#endif
