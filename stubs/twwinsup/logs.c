/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Object hives (text kept per object and hive id: job logs, the media
   instructions), job logs (the cPID_LOGS property and its enumerator) and the media
   requirements of the queued jobs. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint32_t (*LogCb)(uint32_t hContext, uint32_t objectId, const char *objectName, const char *path,
                          uint32_t time, uint32_t hiveId, uint32_t other);

typedef struct { int used; uint32_t obj, hive; } Open;     /* an open hive handle */
static Open *g_open;
static int n_g_open;

static Hive *find_hive(uint32_t obj, uint32_t hive)
{
    for (int i = 0; i < n_g_hive; i++)
        if (g_hive[i].obj == obj && g_hive[i].hive == hive)
            return &g_hive[i];
    return NULL;
}

/* the hive an open handle names, or NULL */
static Hive *open_hive(uint32_t hHive)
{
    int i = (int)hHive - 0x2000;
    return i >= 0 && i < n_g_open && g_open[i].used ? find_hive(g_open[i].obj, g_open[i].hive) : NULL;
}

/* the hive's text, replaced (the hive is made if missing) */
void tw_hive_put(uint32_t obj, uint32_t hive, const char *text)
{
    Hive *h = find_hive(obj, hive);
    if (!h) {
        h = ADD(g_hive);
        h->obj = obj;
        h->hive = hive;
    }
    free(h->text);
    h->text = strdup(text ? text : "");
}

/* a hive that does not exist is made empty when createFlag is set */
uint32_t DtbOpenObjectHive(uint32_t hContext, uint32_t objectId, uint32_t hiveId, uint32_t createFlag,
                           uint32_t *hHive)
{
    LOCKED;
    int i;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!tw_obj(objectId))
        return E_INVALID_OBJECT;
    if (!find_hive(objectId, hiveId)) {
        if (!createFlag)
            return E_FILE_NOT_FOUND;
        tw_hive_put(objectId, hiveId, "");
    }
    for (i = 0; i < n_g_open && g_open[i].used; i++)
        ;
    if (i == n_g_open)
        ADD(g_open);
    g_open[i].used = 1;
    g_open[i].obj = objectId;
    g_open[i].hive = hiveId;
    *hHive = 0x2000u + (uint32_t)i;
    return E_OK;
}

/* the size to read: the text and its closing NUL */
uint32_t DtbGetObjectHiveSize(uint32_t hContext, uint32_t objectId, uint32_t hHive, uint32_t *size)
{
    LOCKED;
    Hive *h;
    (void)objectId;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(h = open_hive(hHive)))
        return E_FILE_NOT_FOUND;
    *size = (uint32_t)strlen(h->text) + 1;
    return E_OK;
}

/* at most *size - 1 characters from offset, then a NUL; *size becomes the characters read */
uint32_t DtbReadObjectHive(uint32_t hContext, uint32_t hHive, uint32_t offset, uint32_t *size, char *buffer)
{
    LOCKED;
    Hive *h;
    size_t len, n;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(h = open_hive(hHive)))
        return E_FILE_NOT_FOUND;
    len = strlen(h->text);
    n = offset < len ? len - offset : 0;
    if (!*size)
        return E_BUFFER_SMALL;
    if (n > *size - 1)
        n = *size - 1;
    memcpy(buffer, h->text + (offset < len ? offset : len), n);
    buffer[n] = 0;
    *size = (uint32_t)n;
    return E_OK;
}

uint32_t DtbCloseObjectHive(uint32_t hContext, uint32_t objectId, uint32_t hHive)
{
    LOCKED;
    int i = (int)hHive - 0x2000;
    (void)hContext;
    (void)objectId;
    if (i < 0 || i >= n_g_open || !g_open[i].used)
        return E_FILE_NOT_FOUND;
    g_open[i].used = 0;
    return E_OK;
}

/* cPID_LOGS: uint time[64]; slot n's text is hive n + 1, a time of 0 marks an empty slot */
static uint32_t *log_times(uint32_t obj, int make)
{
    Prop *p = tw_prop(obj, PID_LOGS);
    if (!p && make) {
        p = ADD(g_prop);
        p->obj = obj;
        p->pid = PID_LOGS;
    }
    if (p && p->size < MAX_LOGS * 4) {
        p->data = realloc(p->data, MAX_LOGS * 4);
        memset(p->data + p->size, 0, MAX_LOGS * 4 - p->size);
        p->size = MAX_LOGS * 4;
    }
    return p ? (uint32_t *)p->data : NULL;
}

/* a log the object keeps from now on: in the slot given, or (slot < 0) the first empty slot,
   or else the oldest log's */
void tw_log_add(uint32_t obj, int slot, uint32_t time, const char *text)
{
    uint32_t *t = log_times(obj, 1);
    if (slot < 0 || slot >= MAX_LOGS) {
        slot = 0;
        for (int i = 0; i < MAX_LOGS; i++)
            if (!t[i] || t[i] < t[slot]) {
                slot = i;
                if (!t[i])
                    break;
            }
    }
    t[slot] = time;
    tw_hive_put(obj, (uint32_t)slot + 1, text);
}

/* after a put of cPID_LOGS: the texts of the slots emptied are deleted */
void tw_logs_kept(uint32_t obj)
{
    uint32_t *t = log_times(obj, 0);
    for (int i = 0; t && i < n_g_hive; i++)
        if (g_hive[i].obj == obj && g_hive[i].hive >= 1 && g_hive[i].hive <= MAX_LOGS && !t[g_hive[i].hive - 1]) {
            free(g_hive[i].text);
            g_hive[i--] = g_hive[--n_g_hive];
        }
}

uint32_t DtbGetDisplayPath(uint32_t hContext, uint32_t objectId, uint32_t rootClassId, uint32_t options,
                           char *path);

/* every log kept, newer than ageDays (0xFFFFFFFF: all), with its object's name and the path of
   the folder holding the object; hiveId is the slot. A non-zero callback result ends the walk. */
uint32_t DtbEnumLogs(uint32_t hContext, uint32_t ageDays, LogCb cb, uint32_t other)
{
    struct { uint32_t obj, time, slot; char name[256], path[256]; } *row = NULL;
    int n = 0;
    uint32_t rc = 0;
    {
        LOCKED;
        int64_t since = ageDays == NULLID ? 0 : (int64_t)time(NULL) - (int64_t)ageDays * 86400;
        if (!tw_ctx(hContext))
            return E_INVALID_CONTEXT;
        for (int i = 0; i < n_g_prop; i++) {
            Obj *o = tw_obj(g_prop[i].obj);
            uint32_t *t;
            if (g_prop[i].pid != PID_LOGS || !o || !(t = log_times(o->id, 0)))
                continue;
            for (int s = 0; s < MAX_LOGS; s++)
                if (t[s] && (int64_t)t[s] >= since) {
                    row = realloc(row, (n + 1) * sizeof *row);
                    row[n].obj = o->id;
                    row[n].time = t[s];
                    row[n].slot = (uint32_t)s;
                    tw_copy(row[n].name, o->name, sizeof row[n].name);
                    row[n].path[0] = 0;
                    if (o->parent != NULLID)
                        DtbGetDisplayPath(hContext, o->parent, NULLID, 0, row[n].path);
                    n++;
                }
        }
    }
    for (int i = 0; i < n && !rc; i++)
        rc = cb(hContext, row[i].obj, row[i].name, row[i].path, row[i].time, row[i].slot, other);
    free(row);
    return rc;
}

/* a job's options record (cPID_BKP/VER/RST_JOB_OPTIONS): media ids at 16, device ids at 80 */
#define OPT_SIZE 468
#define OPT_MEDIA 16
#define OPT_DEVICE 80

static uint32_t options_pid(uint32_t cls)
{
    return cls == OC_JOB_VERIFY ? 0x01000016u : cls == OC_JOB_RESTORE ? 0x01000017u : 0x01000015u;
}

static Prop *job_options(Obj *job)
{
    Prop *p = tw_prop(job->id, options_pid(job->cls));
    return p ? p : tw_prop(job->id, 0x01000015u);
}

/* seed: the devices and media of a job's options; the ids not given stay empty (0xFFFFFFFF) */
void tw_job_media(char *spec)
{
    char *e;
    Obj *o = tw_obj((uint32_t)strtoul(spec, &e, 10));
    Prop *p;
    int at = OPT_DEVICE, n = 0;
    if (!o)
        return;
    if (!(p = job_options(o))) {
        p = ADD(g_prop);
        p->obj = o->id;
        p->pid = options_pid(o->cls);
    }
    if (p->size < OPT_SIZE) {
        p->data = realloc(p->data, OPT_SIZE);
        memset(p->data + p->size, 0, OPT_SIZE - p->size);
        p->size = OPT_SIZE;
    }
    memset(p->data + OPT_MEDIA, 0xFF, 32 * 4);
    for (spec = e;; spec = e) {
        uint32_t id;
        spec += strspn(spec, " \t");
        if (*spec == '-') {
            at = OPT_MEDIA, n = 0, e = spec + 1;
            continue;
        }
        id = (uint32_t)strtoul(spec, &e, 10);
        if (e == spec)
            break;
        if (n < 16)
            memcpy(p->data + at + 4 * n++, &id, 4);
    }
}

/* names of the objects of 16 ids at data (empty: 0 or 0xFFFFFFFF), joined by ", " */
static void names(const unsigned char *data, char *out, size_t size, const char *none)
{
    out[0] = 0;
    for (int i = 0; data && i < 16; i++) {
        uint32_t id;
        Obj *o;
        memcpy(&id, data + 4 * i, 4);
        if (id && id != NULLID && (o = tw_obj(id)))
            snprintf(out + strlen(out), size - strlen(out), "%s%s", out[0] ? ", " : "", o->name);
    }
    if (!out[0])
        tw_copy(out, none, size);
}

static int by_run_time(const void *a, const void *b)
{
    const Obj *x = *(Obj *const *)a, *y = *(Obj *const *)b;
    return x->runTime < y->runTime ? -1 : x->runTime > y->runTime;
}

#define MEDIA_REQ_HIVE 0x10000u      /* the tree root's hive holding the media instructions */

/* writes the media instructions (each queued job in run order: when it runs, its devices and the
   media it needs, from its options) into a hive of the tree root and names that hive */
uint32_t DtbOpenMediaRequirements(uint32_t hContext, uint32_t options, uint32_t *objectId, uint32_t *hiveId)
{
    LOCKED;
    Obj *root = NULL, **q;
    char *text = NULL, dev[1024], med[1024], when[64], path[256];
    size_t len = 0;
    int n = 0;
    FILE *f;
    (void)options;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    for (int i = 0; i < n_g_obj && !root; i++)
        if (g_obj[i].parent == NULLID)
            root = &g_obj[i];
    if (!root)
        return E_INVALID_OBJECT;
    q = malloc((n_g_obj + 1) * sizeof *q);
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].queued)
            q[n++] = &g_obj[i];
    qsort(q, n, sizeof *q, by_run_time);
    f = open_memstream(&text, &len);
    fprintf(f, "Media instructions\n\n");
    if (!n)
        fprintf(f, "No job in the queue needs media.\n");
    for (int i = 0; i < n; i++) {
        Prop *p = job_options(q[i]);
        time_t t = q[i]->runTime;
        strftime(when, sizeof when, "%Y-%m-%d %H:%M", localtime(&t));
        path[0] = 0;
        DtbGetDisplayPath(hContext, q[i]->parent, NULLID, 0, path);
        names(p && p->size >= OPT_DEVICE + 64 ? p->data + OPT_DEVICE : NULL, dev, sizeof dev, "any available device");
        names(p && p->size >= OPT_MEDIA + 64 ? p->data + OPT_MEDIA : NULL, med, sizeof med, "any new or scratch media");
        fprintf(f, "%s (%s)\n  Runs:   %s\n  Device: %s\n  Media:  %s\n\n", q[i]->name, path, when, dev, med);
    }
    fclose(f);
    free(q);
    tw_hive_put(root->id, MEDIA_REQ_HIVE, text);
    free(text);
    *objectId = root->id;
    *hiveId = MEDIA_REQ_HIVE;
    return E_OK;
}
