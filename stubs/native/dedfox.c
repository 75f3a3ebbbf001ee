/* Stand-in for dedfox.dll, the dBase engine behind DAO.Transcod.TransCod (DAO/src/Transcod/TransCod.cs).
   Reads a dBase III .dbf (header, field descriptors, records; deleted records are skipped) into memory.
   Index tags are expressions of character fields joined by '+', each FIELD or UPPER(FIELD); a key is the
   fields' raw text at full width. ObjSeek finds, in tag order, the first record whose key begins with the
   given key (a shorter key matches as a prefix, SET EXACT OFF), or goes to end of file. ObjFieldGet gives
   the raw text of a field of the current record (blank at end of file). Handles are small ints (0 = none). */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define MAX_OGGETTI 64
#define MAX_TAG 16
#define MAX_TERMINI 8
#define MAX_CAMPI 255
#define MAX_CHIAVE 1024

typedef struct { char nome[12]; int offset, lunghezza; } Campo;
typedef struct { char nome[32]; int n_termini, discendente; char campo[MAX_TERMINI][12]; int upper[MAX_TERMINI]; } Tag;
typedef struct {
    int usato;
    unsigned char *dati, *record;
    long n_record, corrente;
    int lung_record, n_campi, n_tag, tag_attivo;
    Campo campi[MAX_CAMPI];
    Tag tag[MAX_TAG];
} Dbf;

static Dbf oggetti[MAX_OGGETTI];
static __thread char risultato[MAX_CHIAVE];

static Dbf *prendi(int h)
{
    return (h >= 1 && h <= MAX_OGGETTI && oggetti[h - 1].usato) ? &oggetti[h - 1] : NULL;
}

static Campo *trova_campo(Dbf *d, const char *nome)
{
    int i;
    for (i = 0; i < d->n_campi; i++)
        if (strcasecmp(d->campi[i].nome, nome) == 0)
            return &d->campi[i];
    return NULL;
}

static int cancellato(Dbf *d, long r)
{
    return d->record[r * d->lung_record] == '*';
}

static int chiave(Dbf *d, Tag *t, long r, char *out)
{
    int i, j, n = 0;
    for (i = 0; i < t->n_termini; i++) {
        Campo *c = trova_campo(d, t->campo[i]);
        if (c == NULL || n + c->lunghezza >= MAX_CHIAVE)
            continue;
        for (j = 0; j < c->lunghezza; j++) {
            char ch = (char)d->record[r * d->lung_record + c->offset + j];
            out[n++] = t->upper[i] ? (char)toupper((unsigned char)ch) : ch;
        }
    }
    return n;
}

int NewDbfObj(void)
{
    int i;
    for (i = 0; i < MAX_OGGETTI; i++)
        if (!oggetti[i].usato) {
            memset(&oggetti[i], 0, sizeof(Dbf));
            oggetti[i].usato = 1;
            oggetti[i].tag_attivo = -1;
            oggetti[i].corrente = -1;
            return i + 1;
        }
    return 0;
}

int ObjAddTag(int h_dbf, const char *s_nome_tag, const char *s_espressione, int i_unico, int i_descend)
{
    Dbf *d = prendi(h_dbf);
    Tag *t;
    const char *p = s_espressione;
    if (d == NULL || d->n_tag == MAX_TAG || s_nome_tag == NULL || p == NULL)
        return 0;
    t = &d->tag[d->n_tag++];
    memset(t, 0, sizeof(Tag));
    snprintf(t->nome, sizeof t->nome, "%s", s_nome_tag);
    t->discendente = i_descend;
    while (*p != '\0' && t->n_termini < MAX_TERMINI) {
        int n = 0;
        while (*p == ' ')
            p++;
        if (strncasecmp(p, "UPPER(", 6) == 0) {
            t->upper[t->n_termini] = 1;
            p += 6;
        }
        while (*p != '\0' && *p != '+' && *p != ')' && *p != ' ')
            if (n < 11)
                t->campo[t->n_termini][n++] = *p++;
            else
                p++;
        t->n_termini++;
        while (*p != '\0' && *p != '+')
            p++;
        if (*p == '+')
            p++;
    }
    return 1;
}

int ObjUse(int h_dbf, const char *fn_dbf)
{
    Dbf *d = prendi(h_dbf);
    FILE *f;
    long dim, lung_testata, pos;
    int offset = 1;
    if (d == NULL || fn_dbf == NULL || (f = fopen(fn_dbf, "rb")) == NULL)
        return 0;
    free(d->dati);
    d->dati = NULL;
    d->n_record = d->n_campi = 0;
    d->corrente = -1;
    fseek(f, 0, SEEK_END);
    dim = ftell(f);
    fseek(f, 0, SEEK_SET);
    if (dim < 32 || (d->dati = malloc((size_t)dim)) == NULL || fread(d->dati, 1, (size_t)dim, f) != (size_t)dim) {
        fclose(f);
        return 0;
    }
    fclose(f);
    lung_testata = d->dati[8] | (d->dati[9] << 8);
    d->lung_record = d->dati[10] | (d->dati[11] << 8);
    if (lung_testata > dim || d->lung_record == 0)
        return 0;
    for (pos = 32; pos + 32 <= lung_testata && d->dati[pos] != 0x0D && d->n_campi < MAX_CAMPI; pos += 32) {
        Campo *c = &d->campi[d->n_campi++];
        memcpy(c->nome, d->dati + pos, 11);
        c->nome[11] = '\0';
        c->lunghezza = d->dati[pos + 16];
        c->offset = offset;
        offset += c->lunghezza;
    }
    d->record = d->dati + lung_testata;
    d->n_record = (long)(d->dati[4] | (d->dati[5] << 8) | (d->dati[6] << 16) | ((unsigned long)d->dati[7] << 24));
    if (d->n_record > (dim - lung_testata) / d->lung_record)
        d->n_record = (dim - lung_testata) / d->lung_record;
    for (pos = 0; pos < d->n_record && d->corrente < 0; pos++)
        if (!cancellato(d, pos))
            d->corrente = pos;
    return 1;
}

int ObjSetTag(int h_dbf, const char *s_nome_tag)
{
    Dbf *d = prendi(h_dbf);
    int i;
    if (d == NULL || s_nome_tag == NULL)
        return 0;
    for (i = 0; i < d->n_tag; i++)
        if (strcasecmp(d->tag[i].nome, s_nome_tag) == 0) {
            d->tag_attivo = i;
            return 1;
        }
    return 0;
}

int ObjSeek(int h_dbf, const char *s_seek)
{
    Dbf *d = prendi(h_dbf);
    char k[MAX_CHIAVE], migliore[MAX_CHIAVE];
    size_t lunghezza;
    long r;
    if (d == NULL || d->dati == NULL || d->tag_attivo < 0 || s_seek == NULL)
        return 0;
    lunghezza = strlen(s_seek);
    d->corrente = -1;
    for (r = 0; r < d->n_record; r++) {
        Tag *t = &d->tag[d->tag_attivo];
        int n = chiave(d, t, r, k), c;
        if (cancellato(d, r) || lunghezza > (size_t)n || memcmp(k, s_seek, lunghezza) != 0)
            continue;
        c = d->corrente < 0 ? 0 : memcmp(k, migliore, (size_t)n);
        if (d->corrente < 0 || (t->discendente ? -c : c) < 0) {
            d->corrente = r;
            memcpy(migliore, k, (size_t)n);
        }
    }
    return d->corrente >= 0;
}

const char *ObjFieldGet(int h_dbf, const char *s_nome_campo)
{
    Dbf *d = prendi(h_dbf);
    Campo *c = (d != NULL && s_nome_campo != NULL) ? trova_campo(d, s_nome_campo) : NULL;
    risultato[0] = '\0';
    if (c == NULL)
        return risultato;
    if (d->corrente < 0)
        memset(risultato, ' ', (size_t)c->lunghezza);
    else
        memcpy(risultato, d->record + d->corrente * d->lung_record + c->offset, (size_t)c->lunghezza);
    risultato[c->lunghezza] = '\0';
    return risultato;
}

void DeleteDbfObj(int h_dbf)
{
    Dbf *d = prendi(h_dbf);
    if (d == NULL)
        return;
    free(d->dati);
    d->dati = NULL;
    d->usato = 0;
}
