/*
 * Stand-in for the two Windows kernel32 private-profile (INI file) functions that
 * 070 MovingINIFiles calls through DllImport("kernel32"): GetPrivateProfileStringW and
 * WritePrivateProfileStringW. There is no Windows DLL under Mono; built as libkernel32.so
 * beside the program, Mono finds it by the DllImport name. The callers marshal their strings
 * as VBByRefStr, which Mono passes as 8-bit (UTF-8) buffers whatever the CharSet, so the
 * functions take char buffers; the file is read and written as UTF-8 text.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = 0;
    return s;
}

typedef struct { char **lines; int count; } ini_t;

/* Opens the file named with Windows separators. */
static FILE *open_ini(const char *path, const char *mode)
{
    char p[4096], *c;
    strncpy(p, path, sizeof p - 1);
    p[sizeof p - 1] = 0;
    for (c = p; *c; c++) if (*c == '\\') *c = '/';
    return fopen(p, mode);
}

static void ini_load(const char *path, ini_t *ini)
{
    FILE *f = open_ini(path, "r");
    char buf[4096];
    ini->lines = NULL; ini->count = 0;
    if (!f) return;
    while (fgets(buf, sizeof buf, f)) {
        ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
        ini->lines[ini->count++] = strdup(buf);
    }
    fclose(f);
}

static void ini_free(ini_t *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->lines[i]);
    free(ini->lines);
}

/* Returns the section name when the line is a [section] header, else NULL (into tmp). */
static char *section_of(const char *line, char *tmp)
{
    char *t, *e;
    strcpy(tmp, line);
    t = trim(tmp);
    if (*t != '[') return NULL;
    e = strchr(t, ']');
    if (!e) return NULL;
    *e = 0;
    return trim(t + 1);
}

/* Splits key=value; returns the key (into tmp) and sets *value, or NULL for other lines. */
static char *key_of(const char *line, char *tmp, char **value)
{
    char *t, *eq;
    strcpy(tmp, line);
    t = trim(tmp);
    if (*t == ';' || *t == '[' || !*t) return NULL;
    eq = strchr(t, '=');
    if (!eq) return NULL;
    *eq = 0;
    *value = trim(eq + 1);
    return trim(t);
}

/* Copies s into out at pos, within size; returns the new position. */
static int put(char *out, int size, int pos, const char *s)
{
    while (*s && pos < size) out[pos++] = *s++;
    return pos;
}

int GetPrivateProfileStringW(const char *a, const char *k, const char *d, char *ret, int size, const char *path)
{
    char tmp[4096], *name, *value;
    int i, in = 0, pos = 0, found = 0;
    ini_t ini;
    if (size <= 0) return 0;
    ini_load(path, &ini);
    for (i = 0; i < ini.count && !found; i++) {
        name = section_of(ini.lines[i], tmp);
        if (name) {
            if (!a) { if (pos < size - 1) { pos = put(ret, size - 1, pos, name); if (pos < size - 1) ret[pos++] = 0; } continue; }
            in = strcasecmp(name, a) == 0;
            continue;
        }
        if (!in || !a) continue;
        name = key_of(ini.lines[i], tmp, &value);
        if (!name) continue;
        if (!k) { if (pos < size - 1) { pos = put(ret, size - 1, pos, name); if (pos < size - 1) ret[pos++] = 0; } continue; }
        if (strcasecmp(name, k) == 0) { pos = put(ret, size - 1, 0, value); found = 1; }
    }
    if (a && k && !found) {
        char *dv;
        strncpy(tmp, d ? d : "", sizeof tmp - 1);
        tmp[sizeof tmp - 1] = 0;
        dv = trim(tmp);
        pos = put(ret, size - 1, 0, dv);
    }
    if (!a || !k) {
        /* lists end with a second terminator; the count leaves out the last one */
        if (pos > 0) pos--;
        ret[pos + 1 < size ? pos + 1 : size - 1] = 0;
    }
    ret[pos] = 0;
    ini_free(&ini);
    return pos;
}

int WritePrivateProfileStringW(const char *a, const char *k, const char *v, const char *path)
{
    char tmp[4096], *name, *value;
    int i, in = 0, done = 0;
    ini_t ini;
    FILE *f;
    if (!a || !path) return 0;
    ini_load(path, &ini);
    f = open_ini(path, "w");
    if (!f) { ini_free(&ini); return 0; }
    for (i = 0; i < ini.count; i++) {
        name = section_of(ini.lines[i], tmp);
        if (name) {
            if (in && !done && k && v) { fprintf(f, "%s=%s\n", k, v); done = 1; }
            in = strcasecmp(name, a) == 0;
            if (in && !k) continue;           /* the whole section goes */
            fputs(ini.lines[i], f);
            continue;
        }
        if (in && !k) continue;
        if (in && k && (name = key_of(ini.lines[i], tmp, &value)) && strcasecmp(name, k) == 0) {
            if (v && !done) fprintf(f, "%s=%s\n", k, v);
            done = 1;
            continue;
        }
        fputs(ini.lines[i], f);
    }
    if (!done && k && v) {
        if (!in) fprintf(f, "[%s]\n", a);
        fprintf(f, "%s=%s\n", k, v);
    }
    fclose(f);
    ini_free(&ini);
    return 1;
}
