/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. What a job backs up, restores or verifies: open a job for changes (a
   context of its selection view that carries a working copy of the job's selection), mark and
   unmark objects in it, save it back to the job, close it; what the restore and verify
   selections offer (what was backed up); and the job options record. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define EF_OBJECT_SELECTED   0x01000000u  /* cEF_* selection flags */
#define EF_CHILDREN_SELECTED 0x02000000u

/* a context with an open job, or NULL */
static Ctx *job_ctx(uint32_t h)
{
    Ctx *x = tw_ctx(h);
    return x && x->job ? x : NULL;
}

static SelEntry *entries(Ctx *x)
{
    return (SelEntry *)x->sel;
}

static SelEntry *entry_of(Ctx *x, uint32_t id)
{
    for (int i = 0; i < x->nsel; i++)
        if (entries(x)[i].obj == id)
            return &entries(x)[i];
    return NULL;
}

/* the entry that decides for the object: its own, else its nearest ancestor's (NULL: none) */
static SelEntry *deciding(Ctx *x, Obj *o)
{
    SelEntry *e = NULL;
    for (; o && !(e = entry_of(x, o->id)); o = o->parent == NULLID ? NULL : tw_obj(o->parent))
        ;
    return e;
}

/* marks (on) or unmarks the object with all it holds: its descendants' own entries go */
static void mark(Ctx *x, Obj *o, uint32_t on, uint32_t date)
{
    SelEntry *e;
    int n = 0;
    for (int i = 0; i < x->nsel; i++)
        if (entries(x)[i].obj != o->id && !tw_below(entries(x)[i].obj, o->id))
            entries(x)[n++] = entries(x)[i];
    x->nsel = n;
    e = o->parent == NULLID ? NULL : deciding(x, tw_obj(o->parent));
    if (!on && !(e && e->on))
        return;                      /* nothing above marks it: no entry needed */
    x->sel = realloc(x->sel, (x->nsel + 1) * sizeof(SelEntry));
    e = &entries(x)[x->nsel++];
    e->obj = o->id;
    e->on = on;
    e->date = date;
}

uint32_t tw_sel_flags(Ctx *x, Obj *o)
{
    SelEntry *e;
    uint32_t f = 0;
    if (!x->job)
        return 0;
    if ((e = deciding(x, o)) && e->on) {
        f |= EF_OBJECT_SELECTED;
        for (int i = 0; i < n_g_obj && !(f & EF_CHILDREN_SELECTED); i++)
            if (g_obj[i].parent == o->id)
                f |= EF_CHILDREN_SELECTED;
    }
    for (int i = 0; i < x->nsel; i++)
        if (entries(x)[i].on && tw_below(entries(x)[i].obj, o->id))
            f |= EF_CHILDREN_SELECTED;
    return f;
}

int tw_sel_hidden(Ctx *x, Obj *o)
{
    if (x->viewType != VT_SELECT_BACKUP + 1 && x->viewType != VT_SELECT_BACKUP + 2)
        return 0;
    if (o->btime)
        return 0;
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].btime && tw_below(g_obj[i].id, o->id))
            return 0;
    return 1;
}

/* the job's saved selection into x */
static void load(Ctx *x)
{
    Prop *p = tw_prop(x->job, PID_SELECTION);
    if (p && p->size) {
        x->sel = malloc(p->size);
        memcpy(x->sel, p->data, p->size);
        x->nsel = (int)(p->size / sizeof(SelEntry));
    }
}

/* x's selection becomes the job's saved selection */
static void save(Ctx *x)
{
    Prop *p = tw_prop(x->job, PID_SELECTION);
    if (!p) {
        p = ADD(g_prop);
        p->obj = x->job;
        p->pid = PID_SELECTION;
    }
    p->size = (uint32_t)(x->nsel * sizeof(SelEntry));
    p->data = realloc(p->data, p->size ? p->size : 1);
    memcpy(p->data, x->sel, p->size);
}

/* the selection view of each job class */
static uint32_t select_view(uint32_t cls)
{
    switch (cls) {
    case OC_JOB_BACKUP:
        return VT_SELECT_BACKUP;
    case OC_JOB_VERIFY:
        return VT_SELECT_BACKUP + 1;
    case OC_JOB_RESTORE:
        return VT_SELECT_BACKUP + 2;
    }
    return 0;
}

/* a new context of the job's selection view holding a copy of the job's saved selection */
uint32_t DtbOpenJob(uint32_t hContext, uint32_t jobObjectId, uint32_t *hSelectContext)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    Obj *o = tw_obj(jobObjectId);
    uint32_t conn, vt;
    int i;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!o)
        return E_INVALID_OBJECT;
    if (!(vt = select_view(o->cls)))
        return E_INVALID_CLASS;
    conn = x->conn;
    for (i = 0; i < n_g_ctx && g_ctx[i].used; i++)
        ;
    if (i == n_g_ctx)
        ADD(g_ctx);
    x = &g_ctx[i];
    free(x->sel);
    free(x->query);
    memset(x, 0, sizeof *x);
    x->used = 1;
    x->conn = conn;
    x->viewType = vt;
    x->job = o->id;
    load(x);
    *hSelectContext = 0x1000u + (uint32_t)i;
    return E_OK;
}

/* instanceDate: the backup to restore from, or 0xFFFFFFFF for the latest */
uint32_t DtbSelectObject(uint32_t hContext, uint32_t objectId, uint32_t instanceDate)
{
    LOCKED;
    Ctx *x = job_ctx(hContext);
    Obj *o;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!(o = tw_obj(objectId)))
        return E_INVALID_OBJECT;
    mark(x, o, 1, instanceDate);
    return E_OK;
}

uint32_t DtbDeselectObject(uint32_t hContext, uint32_t objectId)
{
    LOCKED;
    Ctx *x = job_ctx(hContext);
    Obj *o;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!(o = tw_obj(objectId)))
        return E_INVALID_OBJECT;
    mark(x, o, 0, 0);
    return E_OK;
}

/* isSelected: 0 when not marked, else the instance date it was marked with */
uint32_t DtbIsObjectSelected(uint32_t hContext, uint32_t objectId, uint32_t *isSelected)
{
    LOCKED;
    Ctx *x = job_ctx(hContext);
    SelEntry *e;
    if (!x)
        return E_INVALID_CONTEXT;
    e = deciding(x, tw_obj(objectId));
    *isSelected = e && e->on ? e->date : 0;
    return E_OK;
}

/* the working selection becomes the job's saved selection */
uint32_t DtbSaveJob(uint32_t hSelectContext)
{
    LOCKED;
    Ctx *x = job_ctx(hSelectContext);
    Obj *o;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!(o = tw_obj(x->job)))
        return E_INVALID_OBJECT;
    save(x);
    tw_filter_save(x);
    o->mtime = (uint32_t)time(NULL);
    return E_OK;
}

uint32_t DtbCloseJob(uint32_t hSelectContext)
{
    LOCKED;
    Ctx *x = job_ctx(hSelectContext);
    if (!x)
        return E_INVALID_CONTEXT;
    free(x->sel);
    free(x->query);
    memset(x, 0, sizeof *x);
    return E_OK;
}

/* the object is marked in the job's saved selection */
int tw_job_selects(uint32_t job, Obj *o)
{
    Ctx x = { .job = job };
    SelEntry *e;
    int on;
    load(&x);
    on = (e = deciding(&x, o)) && e->on;
    free(x.sel);
    return on;
}

/* one pass, no delay, no device or media chosen, new media formatted into the first media folder */
void tw_job_options(Obj *o, cDTB_PRPJOBOPTIONS *p)
{
    memset(p, 0, sizeof *p);
    p->numberPasses = 1;
    memset(p->mediaObjectId, 0xFF, sizeof p->mediaObjectId);
    memset(p->deviceObjectId, 0xFF, sizeof p->deviceObjectId);
    p->autoFormatParentFolder = tw_first(OC_MEDIA_CONTAINER) ? tw_first(OC_MEDIA_CONTAINER)->id : 0;
    snprintf(p->autoFormatName, sizeof p->autoFormatName, "%.200s", o->name);
}

/* "1,2,3" or "-" into up to 16 ids */
static void ids(const char *s, uint32_t *out)
{
    char *e;
    for (int n = 0; n < 16 && *s != '-'; s = e + (*e == ',')) {
        uint32_t id = (uint32_t)strtoul(s, &e, 10);
        if (e == s)
            break;
        out[n++] = id;
    }
}

void tw_seed_jobsel(const char *kind, char *rest)
{
    char *w[7];
    for (int i = 0; i < 7; i++) {    /* blank separated; the last field takes the rest */
        rest += strspn(rest, " \t");
        w[i] = rest;
        if (i < 6 && *(rest += strcspn(rest, " \t")))
            *rest++ = 0;
    }
    if (!strcmp(kind, "jobopt")) {   /* jobopt <job> <passes> <delay> <options hex> <devices> <media> <name> */
        Obj *o = tw_obj((uint32_t)strtoul(w[0], NULL, 10));
        cDTB_PRPJOBOPTIONS j;
        Prop *p;
        if (!o)
            return;
        tw_job_options(o, &j);
        j.numberPasses = (uint32_t)strtoul(w[1], NULL, 10);
        j.passDelay = (uint32_t)strtoul(w[2], NULL, 10);
        j.jobOptions = (uint32_t)strtoul(w[3], NULL, 16);
        ids(w[4], j.deviceObjectId);
        ids(w[5], j.mediaObjectId);
        tw_copy(j.autoFormatName, w[6], sizeof j.autoFormatName);
        p = ADD(g_prop);
        p->obj = o->id;
        p->pid = PID_BKP_JOB_OPTIONS;
        p->size = sizeof j;
        p->data = malloc(sizeof j);
        memcpy(p->data, &j, sizeof j);
    } else if (!strcmp(kind, "select")) {   /* select <job> <object> <1 marked, 0 unmarked> */
        Ctx x = { .job = (uint32_t)strtoul(w[0], NULL, 10) };
        Obj *o = tw_obj((uint32_t)strtoul(w[1], NULL, 10));
        if (!o || !tw_obj(x.job))
            return;
        load(&x);
        mark(&x, o, *w[2] == '1', NULLID);
        save(&x);
        free(x.sel);
    }
}
