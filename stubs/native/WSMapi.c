/* Stand-in for WinSearch's WSMapi.dll (its mail, not rebuilt): logon, and each mail reported, not sent. */
#include "report.h"

#define S(s) ((s) ? (s) : "")

EXPORT int Logon(void *hwnd, const char *profile, const char *password, const char *wshome, const char *user)
{
    report("WSMapi.Logon user=\"%s\"", S(user));
    return 1;
}

EXPORT int SendMail(const char *subject, const char *body, const char *to, const char *cc, const char *bcc,
                    const char *attachments, const char *names)
{
    report("WSMapi.SendMail subject=\"%s\" to=\"%s\" body=\"%s\"", S(subject), S(to), S(body));
    return 1;
}

EXPORT int MapiUnInit(void)
{
    report("WSMapi.MapiUnInit");
    return 1;
}
