/* Stand-in for millecab.dll, the host program's cabinet library (ProfileManager.GetMilleCabVersion).
   Answers only what ProfileManager asks, millecab_get_item_string("sys_versione", 1, "versione"):
   the host version, read from the host stand-in's table versione_host(versione). Anything else: "". */
#include "hostdb.h"

static __thread char risultato[256];

const char *millecab_get_item_string(const char *parametro, int tipo, const char *valore)
{
    risultato[0] = '\0';
    if (parametro != NULL && valore != NULL && strcmp(parametro, "sys_versione") == 0 && tipo == 1
        && strcmp(valore, "versione") == 0)
        return hostdb_leggi(risultato, sizeof risultato, "SELECT versione FROM versione_host LIMIT 1", 0, NULL);
    return risultato;
}
