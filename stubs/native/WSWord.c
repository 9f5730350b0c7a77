/* Stand-in for WinSearch's WSWord.dll (WinSearch's document processing and dialogs, not rebuilt): each call is
   reported. ProcessDoc answers the record ID WS_RECORD_ID names, else the next from a counter starting at 1,
   and sets show-form unless WS_SHOW_FORM=0. */
#include <stdlib.h>
#include <string.h>
#include "report.h"

static int next_id = 1;

EXPORT int GetMSWordHandle(void)
{
    return HWND_MSWORD;
}

EXPORT int GetWSMainHandle(void)
{
    return HWND_WSMAIN;
}

EXPORT int ProcessDoc(const char *doc, int *action, int *show_form, int dup_check)
{
    const char *id = getenv("WS_RECORD_ID");
    const char *show = getenv("WS_SHOW_FORM");
    int record = id && *id ? atoi(id) : next_id++;
    *show_form = !(show && strcmp(show, "0") == 0);
    report("WSWord.ProcessDoc doc=\"%s\" dupcheck=%d -> id=%d showform=%d", doc, dup_check, record, *show_form);
    return record;
}

EXPORT int LookupRecsForProcess(const char *doc)
{
    report("WSWord.LookupRecsForProcess doc=\"%s\"", doc);
    return 1;
}

EXPORT int DuplicateDocument(const char *doc)
{
    report("WSWord.DuplicateDocument doc=\"%s\"", doc);
    return 1;
}

EXPORT int UpdateAddressInfo(const char *doc)
{
    report("WSWord.UpdateAddressInfo doc=\"%s\"", doc);
    return 1;
}

EXPORT int ShowProcessOptions(void)
{
    report("WSWord.ShowProcessOptions");
    return 1;
}

EXPORT int RunLogoWizard(void)
{
    report("WSWord.RunLogoWizard");
    return 1;
}

EXPORT int CopyFromWSWordTemplate(void)
{
    report("WSWord.CopyFromWSWordTemplate");
    return 1;
}
