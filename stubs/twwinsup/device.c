/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Devices and loaders: the media in each drive and slot (seed.txt "element"
   lines), device handles, the operations behind DcsAsyncOperation (run on the in-memory state on
   a thread of their own, reported through the caller's callback: BEGIN, CHECK_CANCEL,
   UPDATE_STATUS, END), ejecting media and magazines, the loader's element list and status
   property, renaming objects. No real device is touched. Errors are reported per element.

   Elements: ids 0..15 are a loader's drives (a standalone drive is element 0 of itself), ids 16
   and up its slots. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>
#include <unistd.h>

#define MAX_ELEMS   666
#define SLOT_MIN    16                /* element ids below this are drives */

enum { CB_BEGIN, CB_ERROR, CB_CHECK_CANCEL, CB_UPDATE_STATUS, CB_END };
enum { OP_IDENTIFY, OP_FORMAT, OP_QUICK_ERASE, OP_SECURE_ERASE, OP_LOADER_TEST, OP_IMPORT, OP_RETENSION,
       OP_CLEAN, OP_REWIND, OP_RESTORE_DATABASE, OP_INSERT, OP_REMOVE, OP_MOVE, OP_SORT };
enum { ES_READY = 0, ES_ERROR = 10, ES_COMPLETE = 11, ES_CANCELLED = 13 };   /* cDCSOP_ESTATUS_* */

/* element list masks (DtbLdrGetOpMask, DtbEnumLdrElements) */
#define M_DRIVE_FULL 0x01u
#define M_SLOT_FULL  0x02u
#define M_RESERVED   0x04u            /* elements whose status is not "enabled" */
#define M_SLOT_EMPTY 0x08u
#define M_DRIVE_EMPTY 0x10u

#pragma pack(push, 1)
typedef struct {                      /* _tagDCSOPHDR, 21600 bytes; the op's own fields follow */
    uint32_t elementCount, elements[MAX_ELEMS], destElements[MAX_ELEMS], destCount;
    uint32_t elementOpStatus[MAX_ELEMS], elementErrorCode[MAX_ELEMS], elementOtherInfo[MAX_ELEMS];
    uint32_t elementActionCode[MAX_ELEMS], moveInf[MAX_ELEMS][2];
    uint8_t pParams[128], workSpace[128];
    uint32_t devElementId, moves, options, maxStrLen, opType, opSize;
} OpHdr;

typedef struct {                      /* _tagELEMINFO, 716 bytes */
    uint32_t value;
    uint8_t status, type, gap[2];
    uint32_t displayIndex;
    char header[64], status_[128], statusDesc[256], statusDetl[256];
} ElemInfo;

typedef struct { uint32_t cValue[MAX_ELEMS]; uint8_t status[MAX_ELEMS], type[MAX_ELEMS]; } LdrStatus;  /* 3996 */
#pragma pack(pop)

typedef uint32_t (*OpCb)(uint32_t opStatus, void *params);
typedef uint32_t (*ElemCb)(uint32_t elementId, ElemInfo *info, void *params);

typedef struct {
    uint32_t dev, elem, media;        /* dev: the loader or the standalone drive; media 0: empty */
    uint32_t cycles;                  /* limit of a "limited" element */
    uint8_t ustatus;                  /* 0 enabled, 1 limited, 2 quarantined, 4 disabled */
    uint8_t inMag;                    /* a slot of the loader's magazine */
} Elem;
typedef struct { uint32_t dev; int magOut, magChanged; uint32_t cleanings, restored; } Dev;
typedef struct { int used; uint32_t dev; } Hdl;

static Elem *g_el; static int n_g_el;
static Dev *g_dv; static int n_g_dv;
static Hdl *g_hd; static int n_g_hd;

static Dev *dev_of(uint32_t id)
{
    for (int i = 0; i < n_g_dv; i++)
        if (g_dv[i].dev == id)
            return &g_dv[i];
    Dev *d = ADD(g_dv);
    d->dev = id;
    return d;
}

static Elem *elem_of(uint32_t dev, uint32_t elem)
{
    for (int i = 0; i < n_g_el; i++)
        if (g_el[i].dev == dev && g_el[i].elem == elem)
            return &g_el[i];
    return NULL;
}

void tw_dev_element(uint32_t dev, uint32_t elem, uint32_t media, int inMag)
{
    Elem *e = ADD(g_el);
    e->dev = dev;
    e->elem = elem;
    e->media = media;
    e->inMag = (uint8_t)inMag;
    dev_of(dev);
}

/* the device an object names: a loader or a standalone drive itself, a drive of a loader gives the
   loader and its element; *elem is the drive the device's own operations use */
static Obj *device(uint32_t objectId, uint32_t *elem)
{
    Obj *o = tw_obj(objectId), *p;
    *elem = 0;
    if (!o)
        return NULL;
    if (o->cls == OC_DRIVER_DEVICE && (p = tw_obj(o->parent)) && p->cls == OC_DRIVER_AUTOLOADER)
        return p;
    return o->cls == OC_DRIVER_DEVICE || o->cls == OC_DRIVER_AUTOLOADER ? o : NULL;
}

/* the media folder below the tree root */
static Obj *media_root(void)
{
    Obj *p;
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].cls == OC_MEDIA_CONTAINER && (p = tw_obj(g_obj[i].parent)) && p->parent == NULLID)
            return &g_obj[i];
    return NULL;
}

/* a media's password is kept where DtbChangePassword keeps passwords */
static void set_password(uint32_t media, const char *pw)
{
    User *u = tw_user(media);
    if (!u) {
        u = ADD(g_user);
        u->obj = media;
    }
    tw_copy(u->password, pw, sizeof u->password);
}

const char *SvcGetErrorMessagePtr(uint32_t errorCode);

static const char *err_text(uint32_t code)
{
    return SvcGetErrorMessagePtr(code);
}

/* the op's own fields, after the header */
#define TAIL(op, off, T) (*(T *)((uint8_t *)(op) + sizeof(OpHdr) + (off)))
#define TAILS(op, off) ((char *)(op) + sizeof(OpHdr) + (off))

static void fail(OpHdr *op, uint32_t elem, uint32_t code)
{
    op->elementOpStatus[elem] = ES_ERROR;
    op->elementErrorCode[elem] = code;
}

/* one element of an operation that works on a media */
static void media_op(OpHdr *op, Elem *e, int n)
{
    Obj *m = e ? tw_obj(e->media) : NULL, *f;
    uint32_t now = (uint32_t)time(NULL);
    uint32_t id = e ? e->elem : 0;
    if (!m) {
        fail(op, id, E_NO_MEDIA);
        return;
    }
    switch (op->opType) {
    case OP_IDENTIFY:
        TAIL(op, 0, uint32_t) = 0;                        /* notInDatabase */
        TAIL(op, 4, uint32_t) = m->id;                    /* mediaObjectId */
        tw_copy(TAILS(op, 8), m->name, 255);
        break;
    case OP_FORMAT:                                       /* the new name, empty, in the folder */
        if (n)
            snprintf(m->name, sizeof m->name, "%.200s-%d", TAILS(op, 8), n + 1);
        else
            tw_copy(m->name, TAILS(op, 8), 64);
        set_password(m->id, TAILS(op, 72));
        if ((f = tw_obj(TAIL(op, 4, uint32_t))) && f->cls == OC_MEDIA_CONTAINER)
            m->parent = f->id;
        m->size = 0;
        m->btime = 0;
        m->mtime = m->ctime = now;
        break;
    case OP_QUICK_ERASE:
    case OP_SECURE_ERASE:
        m->size = 0;
        m->btime = 0;
        m->mtime = now;
        break;
    case OP_IMPORT:
        if ((f = tw_obj(TAIL(op, 0, uint32_t))) && f->cls == OC_MEDIA_CONTAINER)
            m->parent = f->id;
        set_password(m->id, TAILS(op, 4));
        m->mtime = now;
        break;
    case OP_RESTORE_DATABASE:
        TAIL(op, 0, uint32_t) = now;                      /* lastTimeStamp */
        dev_of(e->dev)->restored = now;
        break;
    case OP_REMOVE:
        e->media = 0;
        break;
    default:                                              /* rewind, retension: the media is read */
        m->atime = now;
    }
    op->elementOtherInfo[id] = m->id;
    op->elementOpStatus[id] = ES_COMPLETE;
}

static int by_name(const void *a, const void *b)
{
    Obj *x = tw_obj(*(const uint32_t *)a), *y = tw_obj(*(const uint32_t *)b);
    return strcasecmp(x ? x->name : "", y ? y->name : "");
}

/* the operation on the in-memory state; results in the header */
static void run(OpHdr *op, Obj *d, uint32_t drive)
{
    uint32_t n = op->elementCount < MAX_ELEMS ? op->elementCount : MAX_ELEMS;
    Elem *e;
    if (op->opType != OP_LOADER_TEST && op->opType != OP_SORT && !n) {   /* nothing chosen: the drive */
        op->elements[0] = drive;
        op->elementCount = n = 1;
    }
    if (op->opType == OP_IDENTIFY)                        /* inventoried, the magazine is in */
        dev_of(d->id)->magOut = 0;
    switch (op->opType) {
    case OP_CLEAN:
        for (uint32_t i = 0; i < n; i++)
            if ((e = elem_of(d->id, op->elements[i])) && e->elem < SLOT_MIN) {
                dev_of(d->id)->cleanings++;
                op->elementOpStatus[e->elem] = ES_COMPLETE;
            } else
                fail(op, op->elements[i] < MAX_ELEMS ? op->elements[i] : 0, E_INVALID_COMMAND);
        break;
    case OP_INSERT:                                       /* a new media into each chosen empty slot */
        for (uint32_t i = 0; i < n; i++) {
            char name[64];
            Obj *m, *r = media_root();
            if (!(e = elem_of(d->id, op->elements[i])) || e->elem < SLOT_MIN || !r) {
                fail(op, op->elements[i] < MAX_ELEMS ? op->elements[i] : 0, E_INVALID_COMMAND);
                continue;
            }
            if (e->media) {
                fail(op, e->elem, E_ELEMENT_FULL);
                continue;
            }
            m = tw_add_obj(0, r->id, OC_MEDIA, 0, "");
            snprintf(name, sizeof name, "NEW-%u", m->id);
            tw_copy(m->name, name, sizeof m->name);
            e->media = m->id;
            op->elementOtherInfo[e->elem] = m->id;
            op->elementOpStatus[e->elem] = ES_COMPLETE;
        }
        break;
    case OP_MOVE:                                         /* elements[i] to destElements[i] */
        for (uint32_t i = 0; i < n; i++) {
            Elem *s = elem_of(d->id, op->elements[i]);
            Elem *t = i < op->destCount ? elem_of(d->id, op->destElements[i]) : NULL;
            if (!s || !s->media)
                fail(op, op->elements[i] < MAX_ELEMS ? op->elements[i] : 0, E_NO_MEDIA);
            else if (!t)
                fail(op, s->elem, E_INVALID_COMMAND);
            else if (t->media)
                fail(op, t->elem, E_ELEMENT_FULL);
            else {
                t->media = s->media;
                s->media = 0;
                op->moveInf[i][0] = s->elem;
                op->moveInf[i][1] = t->elem;
                op->moves++;
                op->elementOpStatus[s->elem] = op->elementOpStatus[t->elem] = ES_COMPLETE;
            }
        }
        break;
    case OP_SORT: {                                       /* the media of the slots, by name */
        uint32_t ids[MAX_ELEMS], k = 0, mode = TAIL(op, 80, uint32_t);
        Elem *slots[MAX_ELEMS];
        for (int i = 0; i < n_g_el; i++)
            if (g_el[i].dev == d->id && g_el[i].elem >= SLOT_MIN && !(g_el[i].inMag && dev_of(d->id)->magOut)) {
                int chosen = !n;
                for (uint32_t j = 0; j < n; j++)
                    chosen |= op->elements[j] == g_el[i].elem;
                if (chosen) {
                    slots[k] = &g_el[i];
                    ids[k++] = g_el[i].media;
                }
            }
        uint32_t full = 0;
        for (uint32_t i = 0; i < k; i++)
            if (ids[i])
                ids[full++] = ids[i];
        qsort(ids, full, sizeof ids[0], by_name);
        for (uint32_t i = full; mode == 3 && i > 1; i--) {   /* cDCSSRT_OPT_RANDOM: shuffled */
            uint32_t r = (uint32_t)rand() % i, t = ids[i - 1];
            ids[i - 1] = ids[r];
            ids[r] = t;
        }
        for (uint32_t i = 0; i < k; i++) {
            uint32_t j = mode == 2 ? full - 1 - i : i;        /* 1 ascending, 2 descending names */
            slots[i]->media = i < full ? ids[j] : 0;
            op->elementOpStatus[slots[i]->elem] = ES_COMPLETE;
            op->moves++;
        }
        break;
    }
    case OP_LOADER_TEST: {                                /* each drive loads and returns each media */
        op->elementCount = 0;
        for (int i = 0; i < n_g_el; i++)
            if (g_el[i].dev == d->id && g_el[i].elem < SLOT_MIN) {
                Elem *dr = &g_el[i];
                op->elements[op->elementCount++] = dr->elem;
                op->elementOpStatus[dr->elem] = ES_READY;
                for (int j = 0; j < n_g_el; j++)
                    if (g_el[j].dev == d->id && g_el[j].elem >= SLOT_MIN && g_el[j].media
                        && !(g_el[j].inMag && dev_of(d->id)->magOut)) {
                        if (dr->media) {
                            op->elementOpStatus[dr->elem] = ES_ERROR;
                            op->elementErrorCode[dr->elem] = E_ELEMENT_FULL;
                            break;
                        }
                        op->moves += 2;
                    }
            }
        break;
    }
    default:
        for (uint32_t i = 0; i < n; i++)
            media_op(op, elem_of(d->id, op->elements[i]), (int)i);
    }
}

typedef struct { OpHdr *op; OpCb cb; Obj *d; uint32_t drive; } Job;

/* the callback with the op block in params[0].data (three variants) */
static uint32_t report(Job *j, uint32_t status)
{
    uint8_t params[48] = { 0 };
    memcpy(params + 8, &j->op, sizeof j->op);
    params[0] = 5;
    return j->cb(status, params);
}

/* BEGIN (the loader test's before the call returns), CHECK_CANCEL (a non-zero answer stops it
   before it changes anything), UPDATE_STATUS, END; the caller frees the op block at END */
static void *perform(void *arg)
{
    Job j = *(Job *)arg;
    free(arg);
    usleep(300000);                   /* the device starts after the call has returned */
    if (j.op->opType != OP_LOADER_TEST)
        report(&j, CB_BEGIN);
    if (report(&j, CB_CHECK_CANCEL)) {
        for (uint32_t i = 0; i < j.op->elementCount && i < MAX_ELEMS; i++)
            if (j.op->elements[i] < MAX_ELEMS)
                j.op->elementOpStatus[j.op->elements[i]] = ES_CANCELLED;
        report(&j, CB_ERROR);
    } else {
        {
            LOCKED;
            run(j.op, j.d, j.drive);
        }
        report(&j, CB_UPDATE_STATUS);
    }
    report(&j, CB_END);
    return NULL;
}

/* Starts the operation on a thread of its own and returns; the loader test returns once it has
   started. */
uint32_t DcsAsyncOperation(uint32_t hContext, uint32_t objectId, OpHdr *op, OpCb cb)
{
    Job *j = malloc(sizeof *j);
    pthread_t t;
    {
        LOCKED;
        if (!tw_ctx(hContext) || !(j->d = device(objectId, &j->drive))) {
            free(j);
            return tw_ctx(hContext) ? E_NOT_DEVICE : E_INVALID_CONTEXT;
        }
    }
    j->op = op;
    j->cb = cb;
    if (op->opType == OP_LOADER_TEST)
        report(j, CB_BEGIN);
    if (pthread_create(&t, NULL, perform, j)) {
        free(j);
        return E_INVALID_COMMAND;
    }
    pthread_detach(t);
    return E_OK;
}

/* text of an element's state in an operation */
uint32_t DtbLdrGetElementOpStatus(uint32_t hContext, uint32_t objectId, OpHdr *op, uint32_t elementId,
                                  LdrStatus *ldrStatus, void *ldrGeom, char *opStatus)
{
    static const char *text[] = { "Ready", "Processing", "Processing in the drive", "Starting",
                                  "Moving", "Moving to", "Moving from", "Identifying", "Running",
                                  "Done", "Error", "Complete", "Empty", "Cancelled" };
    LOCKED;
    uint32_t s;
    (void)hContext, (void)objectId, (void)ldrStatus, (void)ldrGeom;
    if (!op || elementId >= MAX_ELEMS)
        return E_INVALID_COMMAND;
    s = op->elementOpStatus[elementId];
    if (op->elementErrorCode[elementId])
        snprintf(opStatus, 256, "%s: %s", text[ES_ERROR], err_text(op->elementErrorCode[elementId]));
    else
        tw_copy(opStatus, s < sizeof text / sizeof text[0] ? text[s] : "Unknown", 256);
    return E_OK;
}

/* the element kinds a list shows, for an operation's sources (source 1) or destinations (0) */
uint32_t DtbLdrGetOpMask(uint32_t opType, uint32_t source, uint32_t *pMask)
{
    if (!source)
        *pMask = M_DRIVE_FULL | M_SLOT_FULL | M_SLOT_EMPTY | M_DRIVE_EMPTY;
    else if (opType == OP_INSERT)
        *pMask = M_SLOT_FULL | M_SLOT_EMPTY;
    else if (opType == OP_CLEAN)
        *pMask = M_DRIVE_FULL | M_DRIVE_EMPTY;
    else if (opType == OP_LOADER_TEST)
        *pMask = M_DRIVE_FULL | M_SLOT_FULL | M_SLOT_EMPTY | M_DRIVE_EMPTY;
    else
        *pMask = M_DRIVE_FULL | M_SLOT_FULL;
    return E_OK;
}

static const char *ustatus_text(Elem *e, char *buf, size_t n)
{
    switch (e->ustatus) {
    case 1: snprintf(buf, n, ", limited to %u cycles", e->cycles); break;
    case 2: snprintf(buf, n, ", quarantined"); break;
    case 4: snprintf(buf, n, ", disabled"); break;
    default: *buf = 0;
    }
    return buf;
}

/* the device's elements that mask selects, drives first, with the op block pHdr (or NULL) in
   params[1].data and the running count in params[2] */
uint32_t DtbEnumLdrElements(uint32_t hContext, uint32_t objectId, uint32_t mask, OpHdr *op, ElemCb cb,
                            uint32_t other)
{
    uint8_t params[48] = { 0 };
    ElemInfo *list;
    uint32_t *ids, drive, rc = E_OK;
    int n = 0;
    (void)other;
    {
        LOCKED;
        Obj *d;
        if (!tw_ctx(hContext))
            return E_INVALID_CONTEXT;
        if (!(d = device(objectId, &drive)))
            return E_NOT_DEVICE;
        list = calloc(n_g_el + 1, sizeof *list);
        ids = calloc(n_g_el + 1, sizeof *ids);
        for (int pass = 0; pass < 2; pass++)
            for (int i = 0; i < n_g_el; i++) {
                Elem *e = &g_el[i];
                int isDrive = e->elem < SLOT_MIN;
                uint32_t kind = isDrive ? (e->media ? M_DRIVE_FULL : M_DRIVE_EMPTY)
                                        : (e->media ? M_SLOT_FULL : M_SLOT_EMPTY);
                Obj *m = tw_obj(e->media);
                ElemInfo *x = &list[n];
                char us[64];
                if (e->dev != d->id || isDrive != !pass || !(mask & kind) || (e->ustatus && !(mask & M_RESERVED))
                    || (e->inMag && dev_of(d->id)->magOut))
                    continue;
                x->value = e->media;
                x->status = e->media ? 133 : 4;               /* cES_VALID, cES_EMPTY */
                x->type = isDrive ? 1 : 2;
                x->displayIndex = (uint32_t)n;
                snprintf(x->header, sizeof x->header, isDrive ? "Drive %u" : "Slot %u",
                         isDrive ? e->elem + 1 : e->elem - SLOT_MIN + 1);
                snprintf(x->status_, sizeof x->status_, "%s%s", e->media ? "Loaded" : "Empty",
                         ustatus_text(e, us, sizeof us));
                tw_copy(x->statusDetl, m ? m->name : "No media", sizeof x->statusDetl);
                if (op && e->elem < MAX_ELEMS && op->elementErrorCode[e->elem])
                    tw_copy(x->statusDesc, err_text(op->elementErrorCode[e->elem]), sizeof x->statusDesc);
                else
                    tw_copy(x->statusDesc, x->statusDetl, sizeof x->statusDesc);
                ids[n++] = e->elem;
            }
    }
    memcpy(params + 0x18, &op, sizeof op);
    params[16] = params[32] = 5;
    for (int i = 0; i < n && !rc; i++)
        rc = cb(ids[i], &list[i], params);
    free(list);
    free(ids);
    return rc;
}

uint32_t DtbGetLoaderObjectId(uint32_t hContext, uint32_t objectId, uint32_t *loaderObjectId)
{
    LOCKED;
    uint32_t drive;
    Obj *o;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if ((o = device(objectId, &drive)) && o->cls == OC_DRIVER_AUTOLOADER) {
        *loaderObjectId = o->id;
        return E_OK;
    }
    for (int i = 0; i < n_g_el; i++)                      /* a media in a loader */
        if (g_el[i].media == objectId && (o = tw_obj(g_el[i].dev)) && o->cls == OC_DRIVER_AUTOLOADER) {
            *loaderObjectId = o->id;
            return E_OK;
        }
    return E_NOT_LOADER;
}

uint32_t DcsAllocateDevice(uint32_t hContext, uint32_t objectId, uint32_t *phDevice)
{
    LOCKED;
    uint32_t drive;
    int i;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!device(objectId, &drive))
        return E_NOT_DEVICE;
    for (i = 0; i < n_g_hd && g_hd[i].used; i++)
        ;
    if (i == n_g_hd)
        ADD(g_hd);
    g_hd[i].used = 1;
    g_hd[i].dev = objectId;
    *phDevice = 0x3000u + (uint32_t)i;
    return E_OK;
}

/* the device of a handle, and the drive its own operations use */
static Obj *handle(uint32_t hDevice, Elem **drive)
{
    int i = (int)hDevice - 0x3000;
    uint32_t elem;
    Obj *d;
    if (i < 0 || i >= n_g_hd || !g_hd[i].used || !(d = device(g_hd[i].dev, &elem)))
        return NULL;
    *drive = elem_of(d->id, elem);
    return d;
}

uint32_t DcsReleaseDevice(uint32_t hDevice)
{
    LOCKED;
    int i = (int)hDevice - 0x3000;
    if (i < 0 || i >= n_g_hd || !g_hd[i].used)
        return E_INVALID_COMMAND;
    g_hd[i].used = 0;
    return E_OK;
}

/* the drive gives up its media: a loader puts it back in the first empty slot. Like a drive, it
   takes a moment. */
uint32_t DcsEject(uint32_t hDevice)
{
    usleep(300000);
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    if (!d)
        return E_INVALID_COMMAND;
    if (!dr || !dr->media)
        return E_NO_MEDIA;
    for (int i = 0; i < n_g_el && d->cls == OC_DRIVER_AUTOLOADER; i++)
        if (g_el[i].dev == d->id && g_el[i].elem >= SLOT_MIN && !g_el[i].media) {
            g_el[i].media = dr->media;
            break;
        }
    dr->media = 0;
    return E_OK;
}

uint32_t DcsEjectMagazine(uint32_t hDevice)
{
    usleep(300000);
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    Dev *v;
    int has = 0;
    if (!d)
        return E_INVALID_COMMAND;
    for (int i = 0; i < n_g_el; i++)
        has |= g_el[i].dev == d->id && g_el[i].inMag;
    v = dev_of(d->id);
    if (!has || v->magOut)
        return E_NO_MAGAZINE;
    v->magOut = v->magChanged = 1;
    return E_OK;
}

/* non-zero once the magazine was taken out or put back, until the loader is readied */
uint32_t DcsHasMagazineChanged(uint32_t hDevice)
{
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    return d ? (uint32_t)dev_of(d->id)->magChanged : E_INVALID_COMMAND;
}

/* the magazine is in again and the loader ready */
uint32_t DcsTestAndReadyLoader(uint32_t hDevice)
{
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    Dev *v;
    if (!d)
        return E_INVALID_COMMAND;
    v = dev_of(d->id);
    v->magOut = v->magChanged = 0;
    return E_OK;
}

/* the media of the slot-th element of the list (drives first) */
uint32_t DcsIdentifyMediaInLoaderStorage(uint32_t hDevice, uint32_t slot, uint32_t options,
                                         uint32_t *pMediaObjectId, uint32_t *pIsLoaded)
{
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    uint32_t k = 0;
    (void)options;
    if (!d)
        return E_INVALID_COMMAND;
    for (int pass = 0; pass < 2; pass++)
        for (int i = 0; i < n_g_el; i++)
            if (g_el[i].dev == d->id && (g_el[i].elem < SLOT_MIN) == !pass && k++ == slot) {
                *pMediaObjectId = g_el[i].media ? g_el[i].media : NULLID;
                *pIsLoaded = g_el[i].media != 0;
                return g_el[i].media ? E_OK : E_NO_MEDIA;
            }
    return E_INVALID_COMMAND;
}

uint32_t DcsGetMediaInfo(uint32_t hDevice, uint32_t elementId, uint32_t *mediaObjectId, char *mediaName)
{
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr), *m;
    (void)elementId;
    if (!d)
        return E_INVALID_COMMAND;
    if (!dr || !(m = tw_obj(dr->media)))
        return E_NO_MEDIA;
    *mediaObjectId = m->id;
    if (mediaName)
        tw_copy(mediaName, m->name, 17);      /* the caller's buffer may be small */
    return E_OK;
}

uint32_t DcsCleanDevice(uint32_t hDevice)
{
    LOCKED;
    Elem *dr;
    Obj *d = handle(hDevice, &dr);
    if (!d)
        return E_INVALID_COMMAND;
    dev_of(d->id)->cleanings++;
    return E_OK;
}

/* cPID_LOADER_STATUS: per element its cycle limit and status (0 enabled, 1 limited, 2
   quarantined, 4 disabled) and type (1 drive, 2 slot) */
uint32_t tw_ldr_get_status(Obj *o, void *property, uint32_t size)
{
    LdrStatus s;
    memset(&s, 0, sizeof s);
    for (int i = 0; i < n_g_el; i++)
        if (g_el[i].dev == o->id && g_el[i].elem < MAX_ELEMS) {
            s.cValue[g_el[i].elem] = g_el[i].cycles;
            s.status[g_el[i].elem] = g_el[i].ustatus;
            s.type[g_el[i].elem] = g_el[i].elem < SLOT_MIN ? 1 : 2;
        }
    memcpy(property, &s, size < sizeof s ? size : sizeof s);
    return E_OK;
}

/* a status with bit 32 set is a change the user asked for: it replaces the element's status */
uint32_t tw_ldr_put_status(Obj *o, const void *property, uint32_t size)
{
    const LdrStatus *s = property;
    if (size < sizeof *s)
        return E_INVALID_COMMAND;
    for (int i = 0; i < n_g_el; i++)
        if (g_el[i].dev == o->id && g_el[i].elem < MAX_ELEMS && (s->status[g_el[i].elem] & 32)) {
            g_el[i].ustatus = s->status[g_el[i].elem] & ~32;
            g_el[i].cycles = g_el[i].ustatus == 1 ? s->cValue[g_el[i].elem] : 0;
        }
    return E_OK;
}

/* a new name, unique among the siblings; NULL or "" gives the class name */
uint32_t DtbRenameObject(uint32_t hContext, uint32_t objectId, uint32_t options, const char *name)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    Obj *o = tw_obj(objectId);
    User *u;
    Cls *c;
    (void)options;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!o)
        return E_INVALID_OBJECT;
    u = tw_user(tw_conn(x->conn)->user);
    if (!u || !(u->rights & SS_MODIFY) || (o->flags & EF_SYSTEM))
        return E_ACCESS_DENIED;
    if (!name || !*name)
        name = (c = tw_cls(o->cls)) ? c->name : "";
    for (int i = 0; i < n_g_obj; i++)
        if (&g_obj[i] != o && g_obj[i].parent == o->parent && !strcasecmp(g_obj[i].name, name))
            return E_DUPLICATE;
    tw_copy(o->name, name, sizeof o->name);
    o->mtime = (uint32_t)time(NULL);
    return E_OK;
}
