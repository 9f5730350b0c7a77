/* Stand-in for the Windows API's kernel32.dll (no Windows here): INI files read and written for real,
   and a global atom table. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>
#include "report.h"

#define MAX_ATOMS 0x3FFF
#define FIRST_ATOM 0xC000

static struct { char *text; int refs; } atoms[MAX_ATOMS];

EXPORT unsigned int GlobalAddAtomA(const char *text)
{
    int i, free_slot = -1;
    for (i = 0; i < MAX_ATOMS; i++) {
        if (atoms[i].refs && strcasecmp(atoms[i].text, text) == 0) {
            atoms[i].refs++;
            return FIRST_ATOM + i;
        }
        if (!atoms[i].refs && free_slot < 0)
            free_slot = i;
    }
    if (free_slot < 0)
        return 0;
    free(atoms[free_slot].text);
    atoms[free_slot].text = strdup(text);
    atoms[free_slot].refs = 1;
    return FIRST_ATOM + free_slot;
}

/* 0 when the atom is released, the atom itself when it names none */
EXPORT unsigned short GlobalDeleteAtom(unsigned short atom)
{
    int i = atom - FIRST_ATOM;
    if (i < 0 || i >= MAX_ATOMS || !atoms[i].refs)
        return atom;
    atoms[i].refs--;
    return 0;
}

EXPORT const char *atom_text(unsigned int atom)
{
    unsigned int i = atom - FIRST_ATOM;
    return atom >= FIRST_ATOM && i < MAX_ATOMS && atoms[i].refs ? atoms[i].text : NULL;
}

/* INI files: "[section]" lines open a section, "key=value" lines hold its values; names match without case */

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = 0;
    return s;
}

static int is_section(char *line, const char *section)
{
    char *s = trim(line), *close = strchr(s, ']');
    if (*s != '[' || !close)
        return -1;
    *close = 0;
    return strcasecmp(trim(s + 1), section) == 0;
}

static char *key_value(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (!eq)
        return NULL;
    *eq = 0;
    return strcasecmp(trim(line), key) == 0 ? trim(eq + 1) : NULL;
}

EXPORT int GetPrivateProfileString(const char *section, const char *key, const char *def,
                                   char *buffer, int size, const char *path)
{
    char line[4096], copy[4096], *value = NULL;
    const char *result = def ? def : "";
    int in_section = 0, n;
    FILE *f = fopen(path, "r");

    while (f && !value && fgets(line, sizeof line, f)) {
        int s;
        strcpy(copy, line);
        s = is_section(copy, section);
        if (s >= 0)
            in_section = s;
        else if (in_section)
            value = key_value(line, key);
    }
    if (f)
        fclose(f);
    if (value)
        result = value;
    if (size <= 0)
        return 0;
    n = (int)strlen(result);
    if (n > size - 1)
        n = size - 1;
    memcpy(buffer, result, n);
    buffer[n] = 0;
    return n;
}

static void append(char **text, size_t *len, const char *s)
{
    size_t n = strlen(s);
    *text = realloc(*text, *len + n + 1);
    memcpy(*text + *len, s, n + 1);
    *len += n;
}

EXPORT int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char line[4096], copy[4096], entry[4096], *text = NULL;
    size_t len = 0;
    int in_section = 0, seen_section = 0, written = 0;
    FILE *f = fopen(path, "r");

    /* copy the file, replacing the key's line, or adding it at the end of its section */
    snprintf(entry, sizeof entry, "%s=%s\n", key, value);
    while (f && fgets(line, sizeof line, f)) {
        int s;
        strcpy(copy, line);
        s = is_section(copy, section);
        if (s >= 0) {
            if (in_section && !written)
                append(&text, &len, entry), written = 1;
            in_section = s;
            seen_section |= s;
        } else if (in_section && !written) {
            strcpy(copy, line);
            if (key_value(copy, key))
                strcpy(line, entry), written = 1;
        }
        append(&text, &len, line);
    }
    if (f)
        fclose(f);
    if (!written) {
        if (!seen_section) {
            snprintf(line, sizeof line, "[%s]\n", section);
            append(&text, &len, line);
        }
        append(&text, &len, entry);
    }
    f = fopen(path, "w");
    if (f) {
        fputs(text, f);
        fclose(f);
    }
    free(text);
    return f != NULL;
}
