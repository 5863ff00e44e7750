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

/* the log a run leaves when it ends, completed or stopped: its device and media, the files done */
void tw_log_run(Obj *job)
{
    Run *r = tw_run(job->id);
    Obj *dev, *med;
    char text[1024];
    if (!r)
        return;
    dev = tw_obj(r->device);
    med = tw_obj(r->media);
    snprintf(text, sizeof text, "Job %s\nStarted on %s, media %s.\n%s %u of %u files, %llu KB.\n%s\n", job->name,
             dev ? dev->name : "no device", med ? med->name : "no media",
             job->cls == OC_JOB_RESTORE ? "Restored" : job->cls == OC_JOB_VERIFY ? "Verified" : "Backed up", r->done,
             r->nfiles, (unsigned long long)r->doneBytes / 1024,
             r->done < r->nfiles ? "Stopped before the end." : "Completed without errors.");
    tw_log_add(job->id, -1, (uint32_t)r->end, text);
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
        tw_jobs_tick();              /* a run ended by now has written its log */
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

/* names of the objects of 16 ids (empty: 0 or 0xFFFFFFFF), joined by ", " */
static void names(const uint32_t *ids, char *out, size_t size, const char *none)
{
    out[0] = 0;
    for (int i = 0; i < 16; i++) {
        uint32_t id = ids[i];
        Obj *o;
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
   media it needs, from its options or else from what its last run used and wrote) into a hive of
   the tree root and names that hive */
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
    tw_jobs_tick();                  /* the queue as it stands now */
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
        Prop *p = tw_prop(q[i]->id, PID_BKP_JOB_OPTIONS);
        Run *r = tw_run(q[i]->id);
        cDTB_PRPJOBOPTIONS opt;
        uint32_t ran[2][16];         /* else the device and media its last run used and wrote */
        time_t t = q[i]->runTime;
        if (p && p->size >= sizeof opt)
            memcpy(&opt, p->data, sizeof opt);
        else
            tw_job_options(q[i], &opt);
        memset(ran, 0, sizeof ran);
        if (r) {
            ran[0][0] = r->device;
            ran[1][0] = r->media;
        }
        strftime(when, sizeof when, "%Y-%m-%d %H:%M", localtime(&t));
        path[0] = 0;
        DtbGetDisplayPath(hContext, q[i]->parent, NULLID, 0, path);
        names(opt.deviceObjectId, dev, sizeof dev, "");
        names(opt.mediaObjectId, med, sizeof med, "");
        if (!dev[0])
            names(ran[0], dev, sizeof dev, "any available device");
        if (!med[0])
            names(ran[1], med, sizeof med, "the media chosen when it runs");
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
