/* Shared by the millecab and rgregole stand-ins: reads one text value from the host stand-in's
   SQLite file (stubs/HostDb). Path: $SYLENOR_DB, else sylenor.db3 beside this library (the app folder,
   like <BaseDirectory>/sylenor.db3 of HostDb.HostDatabase.Path()). Opened read-only. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sqlite3.h>

static const char *hostdb_path(char *buf, size_t n)
{
    const char *p = getenv("SYLENOR_DB");
    char *s;
    Dl_info info;
    if (p != NULL && *p != '\0')
        return p;
    if (dladdr((void *)hostdb_path, &info) == 0 || info.dli_fname == NULL)
        return "sylenor.db3";
    snprintf(buf, n, "%s", info.dli_fname);
    s = strrchr(buf, '/');
    if (s == NULL)
        return "sylenor.db3";
    snprintf(s + 1, n - (size_t)(s + 1 - buf), "sylenor.db3");
    return buf;
}

/* First column of the first row of sql, with the text arguments bound in order (NULL binds ""),
   copied into out; "" when the file, the table or the row is missing. */
static const char *hostdb_leggi(char *out, size_t n, const char *sql, int nargs, const char **args)
{
    char path[4096];
    sqlite3 *db = NULL;
    sqlite3_stmt *st = NULL;
    int i;
    out[0] = '\0';
    if (sqlite3_open_v2(hostdb_path(path, sizeof path), &db, SQLITE_OPEN_READONLY, NULL) == SQLITE_OK
        && sqlite3_prepare_v2(db, sql, -1, &st, NULL) == SQLITE_OK) {
        for (i = 0; i < nargs; i++)
            sqlite3_bind_text(st, i + 1, args[i] != NULL ? args[i] : "", -1, SQLITE_TRANSIENT);
        if (sqlite3_step(st) == SQLITE_ROW && sqlite3_column_text(st, 0) != NULL)
            snprintf(out, n, "%s", (const char *)sqlite3_column_text(st, 0));
    }
    sqlite3_finalize(st);
    sqlite3_close(db);
    return out;
}
