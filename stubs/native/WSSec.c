/* Stand-in for WinSearch's WSSec.dll (its login and dialogs, not rebuilt). The current login is the setting
   WS_LOGIN, "server;database;user;password"; with none set nobody is logged in and a login is cancelled. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "report.h"

typedef struct { char Server[32], Database[32], UserName[32], Password[32]; } LoginDataStruct;

static int read_login(LoginDataStruct *login)
{
    const char *setting = getenv("WS_LOGIN");
    char *fields[4] = { login->Server, login->Database, login->UserName, login->Password };
    const char *p = setting;
    int i;

    memset(login, 0, sizeof *login);
    if (!setting || !*setting)
        return 0;
    for (i = 0; i < 4 && p; i++) {
        const char *end = strchr(p, ';');
        size_t len = end ? (size_t)(end - p) : strlen(p);
        if (len > 31)
            len = 31;
        memcpy(fields[i], p, len);
        p = end ? end + 1 : NULL;
    }
    return 1;
}

EXPORT int GetLoginInfo(LoginDataStruct *login)
{
    int ok = read_login(login);
    report("WSSec.GetLoginInfo -> %s", ok ? login->UserName : "not logged in");
    return ok;
}

EXPORT int WSLogin(LoginDataStruct *login, void *hwnd, int change)
{
    int ok = read_login(login);
    report("WSSec.WSLogin change=%d -> %s", change, ok ? login->UserName : "cancelled");
    return ok;
}

EXPORT int GetConnectionString(char *buffer)
{
    LoginDataStruct login;
    int len = 0;
    if (read_login(&login))
        len = sprintf(buffer, "Data Source=%s;Initial Catalog=%s;User ID=%s;Password=%s",
                      login.Server, login.Database, login.UserName, login.Password);
    else
        buffer[0] = 0;
    report("WSSec.GetConnectionString -> %d", len);
    return len;
}

EXPORT int InitActivationContexts(int *handle)
{
    *handle = 1;
    return 1;
}

EXPORT int WSActivateActCtx(int handle, int *cookie)
{
    *cookie = handle;
    return 1;
}

EXPORT int WSDeactivateActCtx(int handle, int cookie)
{
    return 1;
}

EXPORT int WSAboutBox(void *hwnd, const char *title, const char *info)
{
    report("WSSec.WSAboutBox title=\"%s\" info=\"%s\"", title, info);
    return 1;
}

EXPORT int PopupInfoBalloon(const char *info, const char *title, unsigned int timeout)
{
    report("WSSec.PopupInfoBalloon title=\"%s\" info=\"%s\"", title, info);
    return 1;
}
