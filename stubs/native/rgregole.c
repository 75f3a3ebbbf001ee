/* Stand-in for rgregole.dll, the regional rules library (class RGRegole in DAO ProfileManager.cs).
   Exemption codes are converted through the host stand-in's table tabella_conversione_esenzioni
   (codice_mw = national code of the host, codice_libretto = code on the exemption booklet,
   codice_reg = regional code, codice_regione); "" when there is no conversion. The ASL, ICD9 and
   town arguments narrow nothing here. get_in_giovani_s / get_in_bl_s are activation checks of a
   licence kind: they always refuse (0 = not a young doctor, 1 = blacklisted; callers read > 0 as yes). */
#include "hostdb.h"

static __thread char risultato[256];

static const char *converti(const char *colonna_out, const char *colonna_in, const char *codice, const char *regione)
{
    char sql[200];
    const char *args[2];
    args[0] = codice;
    args[1] = regione;
    snprintf(sql, sizeof sql, "SELECT %s FROM tabella_conversione_esenzioni WHERE %s = ? AND codice_regione = ?",
             colonna_out, colonna_in);
    return hostdb_leggi(risultato, sizeof risultato, sql, 2, args);
}

const char *codice_esenzione_libretto_to_mw(const char *cod_ese_libretto, const char *codice_regione)
{
    return converti("codice_mw", "codice_libretto", cod_ese_libretto, codice_regione);
}

const char *codice_esenzione_mw_to_libretto(const char *cod_ese_mw, const char *icd9_mw, const char *codice_regione)
{
    return converti("codice_libretto", "codice_mw", cod_ese_mw, codice_regione);
}

const char *codice_esenzione_mw_to_reg(const char *cod_ese_mw, const char *codice_regione, const char *asl_medico)
{
    return converti("codice_reg", "codice_mw", cod_ese_mw, codice_regione);
}

const char *codice_esenzione_reg_to_mw(const char *cod_ese_reg, const char *codice_regione, const char *asl_medico,
                                       const char *error)
{
    return converti("codice_mw", "codice_reg", cod_ese_reg, codice_regione);
}

int get_in_giovani_s(void *sessione, const char *sCode_, const char *codice_fiscale_)
{
    return 0;
}

int get_in_bl_s(void *sessione, const char *sCode_, const char *codice_fiscale_)
{
    return 1;
}
