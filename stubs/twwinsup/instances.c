/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Backup instances: each time a backup wrote an object to a media, the
   object has one more instance (its size and modify time then, the media, where on the media,
   compression and encryption). The instances of an object, one instance, and the names of its
   stream format and of its compression and encryption. A job's selection names the instance a
   restore or verify takes by its backup time (jobsel.c DtbSelectObject); instance id NULLID is
   the object's normal content, the latest backup, as a selection without a date takes it. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define INSTANCE_COMPLETE 0x10       /* cDTB_OBJINS flags */
#define STREAM_FILE_DATA  1          /* the stream format a backup writes */
#define STREAM_ID         1          /* one stream per media */

#pragma pack(push, 1)
typedef struct {
    uint32_t objectId, nextInstanceId, prevInstanceId, mediaObjectId;
    uint8_t mediaStreamId, flags, streamFormat, comenc;
    uint32_t mediaLocationLo, mediaLocationHi, dataSize, backupTime, modifyTime;
} cDTB_OBJINS;                       /* 40 */
#pragma pack(pop)

uint32_t DtbGetObject(uint32_t hContext, uint32_t objectId, uint32_t options, cDTB_OBJECT *object);

typedef uint32_t (*InstanceCb)(uint32_t instanceId, cDTB_OBJINS *instance, cDTB_OBJECT *mediaObject,
                               uint32_t other);

typedef struct { uint32_t id, job; cDTB_OBJINS r; uint64_t location; } Inst;
static Inst *g_inst;
static int n_g_inst;

static Inst *inst(uint32_t id)
{
    for (int i = 0; i < n_g_inst; i++)
        if (g_inst[i].id == id)
            return &g_inst[i];
    return NULL;
}

/* the object's latest instance (the head of its list), or NULL */
static Inst *latest(uint32_t obj)
{
    Inst *l = NULL;
    for (int i = 0; i < n_g_inst; i++)
        if (g_inst[i].r.objectId == obj && (!l || g_inst[i].r.backupTime >= l->r.backupTime))
            l = &g_inst[i];
    return l;
}

/* a backup by job wrote the object (size bytes) to the media at time "when": one more instance,
   linked newest first; the object's backup time is its latest instance's */
void tw_inst_add(Obj *o, uint32_t media, uint32_t job, uint32_t when, uint32_t size)
{
    Prop *p = tw_prop(job, PID_BKP_JOB_OPTIONS);
    cDTB_PRPJOBOPTIONS opt = { 0 };
    uint64_t at = 0;
    Inst *n, *l;
    uint32_t id = 1;
    int li;
    for (int i = 0; i < n_g_inst; i++) {
        if (g_inst[i].r.mediaObjectId == media && g_inst[i].location + g_inst[i].r.dataSize > at)
            at = g_inst[i].location + g_inst[i].r.dataSize;   /* written after what the media holds */
        if (g_inst[i].id >= id)
            id = g_inst[i].id + 1;
    }
    if (p && p->size >= sizeof opt)
        memcpy(&opt, p->data, sizeof opt);
    l = latest(o->id);
    li = l ? (int)(l - g_inst) : -1;
    n = ADD(g_inst);
    l = li < 0 ? NULL : &g_inst[li];   /* the array moved */
    n->id = id;
    n->job = job;
    n->location = at;
    n->r.objectId = o->id;
    n->r.nextInstanceId = n->r.prevInstanceId = NULLID;
    n->r.mediaObjectId = media;
    n->r.mediaStreamId = STREAM_ID;
    n->r.flags = INSTANCE_COMPLETE;
    n->r.streamFormat = STREAM_FILE_DATA;
    n->r.comenc = (uint8_t)((opt.encrType & 0xF) << 4 | (opt.compType & 0xF));
    n->r.mediaLocationLo = (uint32_t)at;
    n->r.mediaLocationHi = (uint32_t)(at >> 32);
    n->r.dataSize = size;
    n->r.backupTime = when;
    n->r.modifyTime = o->mtime < when ? o->mtime : when;
    if (l && l->r.backupTime <= when) {   /* the new head */
        n->r.nextInstanceId = l->id;
        l->r.prevInstanceId = id;
    } else if (l) {                       /* an older one: after the last instance newer than it */
        Inst *a = l;
        while (a->r.nextInstanceId != NULLID && inst(a->r.nextInstanceId)->r.backupTime > when)
            a = inst(a->r.nextInstanceId);
        n->r.nextInstanceId = a->r.nextInstanceId;
        n->r.prevInstanceId = a->id;
        if (a->r.nextInstanceId != NULLID)
            inst(a->r.nextInstanceId)->r.prevInstanceId = id;
        a->r.nextInstanceId = id;
    }
    if (o->btime < when)
        o->btime = when;
}

uint32_t tw_inst_count(uint32_t obj, uint32_t *first)
{
    Inst *l = latest(obj);
    uint32_t n = 0;
    for (int i = 0; i < n_g_inst; i++)
        n += g_inst[i].r.objectId == obj;
    *first = l ? l->id : NULLID;
    return n;
}

/* the object has an instance on the media */
int tw_inst_on_media(uint32_t obj, uint32_t media)
{
    for (int i = 0; i < n_g_inst; i++)
        if (g_inst[i].r.objectId == obj && g_inst[i].r.mediaObjectId == media)
            return 1;
    return 0;
}

/* the object's instances, newest first; a non-zero callback result ends the walk and is returned */
uint32_t DtbEnumInstances(uint32_t hContext, uint32_t objectId, InstanceCb cb, uint32_t other)
{
    cDTB_OBJINS *list = NULL;
    uint32_t *ids = NULL, rc = E_OK;
    int n = 0;
    {
        LOCKED;
        Inst *l;
        if (!tw_ctx(hContext))
            return E_INVALID_CONTEXT;
        if (!tw_obj(objectId))
            return E_INVALID_OBJECT;
        list = malloc((n_g_inst + 1) * sizeof *list);
        ids = malloc((n_g_inst + 1) * sizeof *ids);
        for (l = latest(objectId); l; l = l->r.nextInstanceId == NULLID ? NULL : inst(l->r.nextInstanceId)) {
            ids[n] = l->id;
            list[n++] = l->r;
        }
    }
    for (int i = 0; i < n && !rc; i++) {
        cDTB_OBJECT media;
        if (DtbGetObject(hContext, list[i].mediaObjectId, 0, &media)) {
            memset(&media, 0, sizeof media);
            media.objectId = list[i].mediaObjectId;   /* a media since removed: no name */
        }
        rc = cb(ids[i], &list[i], &media, other);
    }
    free(list);
    free(ids);
    return rc;
}

/* instanceId NULLID: the normal content, no particular instance (backup time NULLID, as a
   selection marked without a date holds it) */
uint32_t DtbGetInstance(uint32_t hContext, uint32_t instanceId, cDTB_OBJINS *instance)
{
    LOCKED;
    Inst *i;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (instanceId == NULLID) {
        memset(instance, 0, sizeof *instance);
        instance->objectId = instance->nextInstanceId = instance->prevInstanceId = NULLID;
        instance->mediaObjectId = instance->backupTime = instance->modifyTime = NULLID;
        return E_OK;
    }
    if (!(i = inst(instanceId)))
        return E_INVALID_OBJECT;
    *instance = i->r;
    return E_OK;
}

uint32_t DtbGetStreamFormatName(uint32_t streamFormat, char *streamFormatName)
{
    static const char *name[] = { "Unknown", "File data", "File data and security", "Volume image" };
    if (streamFormat < sizeof name / sizeof name[0])
        strcpy(streamFormatName, name[streamFormat]);
    else
        sprintf(streamFormatName, "Format %u", streamFormat);
    return E_OK;
}

/* comenc: the job's compression code (cCMP_*: 0 none, 1 standard, 14 fast, 15 high) in the low
   four bits, its encryption type in the high four */
uint32_t DtbGetCompEncrFormatName(uint32_t comenc, char *compString, char *encString)
{
    uint32_t comp = comenc & 0xF, enc = comenc >> 4 & 0xF;
    strcpy(compString, comp == 0 ? "None" : comp == 1 ? "Standard" : comp == 14 ? "Fast" : comp == 15 ? "High" : "Other");
    if (enc)
        sprintf(encString, "Type %u", enc);
    else
        strcpy(encString, "None");
    return E_OK;
}
