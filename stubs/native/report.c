/* Reports the calls the stand-ins receive, one line a call (a line break shown as \n), to the file WS_STUB_LOG
   names (stderr when unset). */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include "report.h"

void report(const char *fmt, ...)
{
    const char *path = getenv("WS_STUB_LOG");
    FILE *f = path && *path ? fopen(path, "a") : stderr;
    char line[8192], *c;
    va_list ap;
    if (!f)
        return;
    va_start(ap, fmt);
    vsnprintf(line, sizeof line, fmt, ap);
    va_end(ap);
    for (c = line; *c; c++) {
        if (*c == '\n')
            fputs("\\n", f);
        else if (*c != '\r')
            fputc(*c, f);
    }
    fputc('\n', f);
    if (f != stderr)
        fclose(f);
    else
        fflush(f);
}
