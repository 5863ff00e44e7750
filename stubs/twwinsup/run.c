/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Running jobs: run, stop, pause and continue a job, the job status handles
   and what they report, the job status objects (summary, device, media, stream). A running job
   advances on the stand-in's clock over the files its selection marks (jobsel.c), on the first
   device and media of its options, at the rate of seed.txt "jobrate", until it completes; then it writes its backup and leaves the queue. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define JS_NOT_RUNNING 0             /* cJS_* job states */
#define JS_STARTING    1
#define JS_RUNNING     24
#define JS_PAUSED      34
#define JS_COMPLETED   35
#define JS_TERMINATED  36

#define JSS_SUMMARY 0                /* cJSS_* focus types */
#define JSS_DEVICE  1
#define JSS_MEDIA   2
#define JSS_STREAM  3

#define START_SECS 1.0               /* a job starts for this long before its first file */

#pragma pack(push, 1)
typedef struct {
    uint32_t jobStatus, jobFlags, flags, selectedSizeLo, selectedSizeHi, selectedCount;
    uint32_t completedSizeLo, completedSizeHi, completedCount, failedSizeLo, failedSizeHi, failedCount;
    uint32_t kbPerMinute, currentObjectId, jobStartTime, jobCurrentTime, jobEndTime, activeStreams;
    uint32_t passNumber, numberPasses, passType;
} JstSummary;                        /* 84 */
typedef struct {
    uint32_t jobStatus, jobFlags, flags, kbPerMinute, currentObjectId, alertCode, maxStreams, activeStreams;
    uint32_t elementIdLoaded;
} JstDevice;                         /* 36 */
typedef struct {
    uint32_t jobStatus, jobFlags, flags, selectedSizeLo, selectedSizeHi, selectedCount;
    uint32_t completedSizeLo, completedSizeHi, completedCount, failedSizeLo, failedSizeHi, failedCount;
    uint32_t kbPerMinute, currentObjectId;
} JstMedia;                          /* 56 */
typedef struct {
    uint32_t jobStatus, jobFlags, flags, selectedSizeLo, selectedSizeHi, selectedCount;
    uint32_t completedSizeLo, completedSizeHi, completedCount, failedSizeLo, failedSizeHi, failedCount;
    uint32_t currentObjectId, currentDeviceObjectId;
} JstStream;                         /* 56 */
typedef struct { JstSummary summary; JstDevice device; JstMedia media; JstStream stream; } JSTINF;  /* 232 */
#pragma pack(pop)

typedef uint32_t (*JobStatusCb)(uint32_t focusType, uint32_t focusObject, const char *col1, const char *col2,
                                uint32_t other);

typedef struct { int used; uint32_t job; } StatusH;             /* an open job status handle */

static Run *g_run;
static int n_g_run;
static StatusH *g_sth;
static int n_g_sth;
static uint32_t g_kbPerMinute = 600;

static double now_s(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    return (double)ts.tv_sec + ts.tv_nsec / 1e9;
}

/* seed.txt record of this file: jobrate */
void tw_run_seed(const char *kind, const char *rest)
{
    uint32_t a = 0;
    if (!strcmp(kind, "jobrate") && sscanf(rest, "%u", &a) == 1 && a)
        g_kbPerMinute = a;
}

Run *tw_run(uint32_t job)
{
    for (int i = 0; i < n_g_run; i++)
        if (g_run[i].job == job)
            return &g_run[i];
    return NULL;
}

static int active(const Run *r)
{
    return r->state == JS_STARTING || r->state == JS_RUNNING || r->state == JS_PAUSED;
}

static uint32_t pass_of(uint32_t cls)
{
    return cls == OC_JOB_BACKUP ? 1 : cls == OC_JOB_VERIFY ? 3 : cls == OC_JOB_RESTORE ? 4 : 0;   /* cJSP_* */
}

/* the files the job's saved selection marks, in store order */
static void add_files(Run *r, uint32_t job)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].cls == OC_FILE && tw_job_selects(job, &g_obj[i])) {
            r->files = realloc(r->files, (r->nfiles + 1) * sizeof *r->files);
            r->files[r->nfiles++] = g_obj[i].id;
            r->total += g_obj[i].size;
        }
}

/* the first id of a job options list, else the first object of the class */
static uint32_t first_chosen(const uint32_t *ids, uint32_t cls)
{
    Obj *o = ids[0] && ids[0] != NULLID ? tw_obj(ids[0]) : NULL;
    return o ? o->id : tw_first(cls) ? tw_first(cls)->id : 0;
}

/* seconds a file takes: one, and its bytes at the job rate */
static double file_secs(Obj *f)
{
    return 1.0 + (f ? f->size : 0) / (g_kbPerMinute * 1024.0 / 60.0);
}

/* the run is over: the job's object takes its result, then tw_job_ended */
static void finish(Run *r, uint32_t state, double end)
{
    Obj *job = tw_obj(r->job), *media = tw_obj(r->media);
    r->state = state;
    r->end = end;
    r->current = 0;
    if (!job)
        return;
    job->status = JS_NOT_RUNNING;
    job->pctDone = job->pctFail = 0;
    if (!r->wasQueued)
        job->queued = 0;             /* run now only: it leaves the queue */
    if (job->cls == OC_JOB_BACKUP) { /* its backup: the files done carry the time, the media holds them */
        for (uint32_t i = 0; i < r->done; i++) {
            Obj *f = tw_obj(r->files[i]);
            if (f)
                f->btime = (uint32_t)end;
        }
        if (media)
            media->size += (uint32_t)r->doneBytes;
        job->btime = (uint32_t)end;
    }
    tw_job_ended(job);
}

/* the run's progress at the clock: files and bytes done, the current file, its state */
static void tick(Run *r)
{
    double t, left;
    Obj *job = tw_obj(r->job);
    if (!active(r))
        return;
    t = (r->state == JS_PAUSED ? r->pausedAt : now_s()) - r->start - r->pausedFor;
    left = t - START_SECS;
    r->done = 0;
    r->doneBytes = 0;
    r->current = 0;
    for (uint32_t i = 0; i < r->nfiles; i++) {
        Obj *f = tw_obj(r->files[i]);
        double d = file_secs(f);
        if (left < d) {
            if (left > 0 && f)
                r->doneBytes += (uint64_t)(f->size * (left / d));
            r->current = r->files[i];
            break;
        }
        left -= d;
        r->done++;
        r->doneBytes += f ? f->size : 0;
    }
    if (r->state != JS_PAUSED)
        r->state = t < START_SECS ? JS_STARTING : JS_RUNNING;
    if (job) {
        job->status = r->state;
        job->pctDone = r->total ? (uint32_t)(r->doneBytes * 100 / r->total) : r->nfiles ? r->done * 100 / r->nfiles : 0;
    }
    if (r->state != JS_PAUSED && t >= START_SECS && r->done == r->nfiles)
        finish(r, JS_COMPLETED, r->start + r->pausedFor + (t - left));
}

void tw_jobs_tick(void)
{
    for (int i = 0; i < n_g_run; i++)
        tick(&g_run[i]);
}

/* a job of the view: 0, or the error */
static uint32_t job_of(uint32_t hContext, uint32_t objectId, Obj **o)
{
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(*o = tw_obj(objectId)))
        return E_INVALID_OBJECT;
    return pass_of((*o)->cls) ? E_OK : E_INVALID_CLASS;
}

uint32_t DtbRunObject(uint32_t hContext, uint32_t objectId, uint32_t options)
{
    LOCKED;
    Obj *o;
    Run *r;
    uint32_t rc = job_of(hContext, objectId, &o);
    (void)options;
    if (rc)
        return rc;
    tw_jobs_tick();
    if ((r = tw_run(objectId)) && active(r))
        return E_JOB_RUNNING;
    if (!r) {
        r = ADD(g_run);
        r->job = objectId;
    }
    free(r->files);
    memset(r, 0, sizeof *r);
    r->job = objectId;
    add_files(r, objectId);
    Prop *p = tw_prop(objectId, PID_BKP_JOB_OPTIONS);
    cDTB_PRPJOBOPTIONS opt;
    if (p && p->size >= sizeof opt)
        memcpy(&opt, p->data, sizeof opt);
    else
        tw_job_options(o, &opt);
    r->device = first_chosen(opt.deviceObjectId, OC_DRIVER_DEVICE);
    r->media = first_chosen(opt.mediaObjectId, OC_MEDIA);
    r->start = now_s();
    r->state = JS_STARTING;
    r->wasQueued = o->queued;
    if (!o->queued) {                /* run now: it enters the queue, once, for this user */
        o->queued = 1;
        o->owner = tw_conn(tw_ctx(hContext)->conn)->user;
        o->runTime = (uint32_t)r->start;
        o->schedType = 1;
    }
    tw_trace("Job %s started.", o->name);
    tick(r);
    return E_OK;
}

/* the job's run, brought up to the clock, if it is running or paused */
static uint32_t active_run(uint32_t hContext, uint32_t objectId, Obj **o, Run **r)
{
    uint32_t rc = job_of(hContext, objectId, o);
    if (rc)
        return rc;
    tw_jobs_tick();
    return (*r = tw_run(objectId)) && active(*r) ? E_OK : E_JOB_NOT_RUNNING;
}

uint32_t DtbStopObject(uint32_t hContext, uint32_t objectId, uint32_t options)
{
    LOCKED;
    Obj *o;
    Run *r;
    uint32_t rc = active_run(hContext, objectId, &o, &r);
    (void)options;
    if (rc)
        return rc;
    finish(r, JS_TERMINATED, r->state == JS_PAUSED ? r->pausedAt : now_s());
    return E_OK;
}

uint32_t DtbPauseObject(uint32_t hContext, uint32_t objectId)
{
    LOCKED;
    Obj *o;
    Run *r;
    uint32_t rc = active_run(hContext, objectId, &o, &r);
    if (rc)
        return rc;
    if (r->state == JS_PAUSED)
        return E_JOB_PAUSED;
    r->state = JS_PAUSED;
    r->pausedAt = now_s();
    o->status = JS_PAUSED;
    return E_OK;
}

uint32_t DtbContinueObject(uint32_t hContext, uint32_t objectId)
{
    LOCKED;
    Obj *o;
    Run *r;
    uint32_t rc = active_run(hContext, objectId, &o, &r);
    if (rc)
        return rc;
    if (r->state != JS_PAUSED)
        return E_JOB_NOT_PAUSED;
    r->pausedFor += now_s() - r->pausedAt;
    r->state = JS_RUNNING;
    tick(r);
    return E_OK;
}

/* a handle on one job's status; the job need not have run */
uint32_t DtbOpenJobStatus(uint32_t hContext, uint32_t objectId, uint32_t *hStatus)
{
    LOCKED;
    Obj *o;
    int i;
    uint32_t rc = job_of(hContext, objectId, &o);
    if (rc)
        return rc;
    for (i = 0; i < n_g_sth && g_sth[i].used; i++)
        ;
    if (i == n_g_sth)
        ADD(g_sth);
    g_sth[i].used = 1;
    g_sth[i].job = objectId;
    *hStatus = 0x2000u + (uint32_t)i;
    return E_OK;
}

static StatusH *status_h(uint32_t h)
{
    int i = (int)h - 0x2000;
    return i >= 0 && i < n_g_sth && g_sth[i].used ? &g_sth[i] : NULL;
}

uint32_t DtbCloseJobStatus(uint32_t hStatus)
{
    LOCKED;
    StatusH *s = status_h(hStatus);
    if (!s)
        return E_INVALID_COMMAND;
    s->used = 0;
    return E_OK;
}

/* every part is filled from the job's latest run; the focus picks nothing else here, because a
   job runs on one device, one media and one stream */
uint32_t DtbGetJobStatus(uint32_t hStatus, uint32_t focusType, uint32_t focusObjectId, JSTINF *status)
{
    LOCKED;
    StatusH *s = status_h(hStatus);
    Run *r;
    Obj *job;
    uint32_t run, rate;
    (void)focusType, (void)focusObjectId;
    if (!s)
        return E_INVALID_COMMAND;
    memset(status, 0, sizeof *status);
    tw_jobs_tick();
    if (!(r = tw_run(s->job)) || !(job = tw_obj(s->job)))
        return E_OK;                 /* never run: not running, nothing counted */
    run = r->state == JS_STARTING || r->state == JS_RUNNING;
    rate = run ? g_kbPerMinute : 0;
    JstSummary *m = &status->summary;
    m->jobStatus = r->state;
    m->selectedSizeLo = (uint32_t)r->total, m->selectedSizeHi = (uint32_t)(r->total >> 32);
    m->selectedCount = r->nfiles;
    m->completedSizeLo = (uint32_t)r->doneBytes, m->completedSizeHi = (uint32_t)(r->doneBytes >> 32);
    m->completedCount = r->done;
    m->kbPerMinute = rate;
    m->currentObjectId = r->current;
    m->jobStartTime = (uint32_t)r->start;
    m->jobCurrentTime = active(r) ? (uint32_t)now_s() : (uint32_t)r->end;
    m->jobEndTime = active(r) ? 0 : (uint32_t)r->end;
    m->activeStreams = run;
    m->passNumber = m->numberPasses = 1;
    m->passType = pass_of(job->cls);
    status->device = (JstDevice){ r->state, 0, 0, rate, r->current, 0, 1, run, 0 };
    status->media = (JstMedia){ r->state, 0, 0, m->selectedSizeLo, m->selectedSizeHi, r->nfiles,
                                m->completedSizeLo, m->completedSizeHi, r->done, 0, 0, 0, rate, r->media };
    status->stream = (JstStream){ r->state, 0, 0, m->selectedSizeLo, m->selectedSizeHi, r->nfiles,
                                  m->completedSizeLo, m->completedSizeHi, r->done, 0, 0, 0, r->current, r->device };
    return E_OK;
}

/* the job's status objects: its summary, then the device, media and stream of its latest run */
uint32_t DtbEnumJobStatusObjects(uint32_t hStatus, JobStatusCb cb, uint32_t other)
{
    char rows[4][2][300];
    uint32_t type[4], id[4], rc = 0;
    int n = 0;
    {
        LOCKED;
        StatusH *s = status_h(hStatus);
        Obj *job, *dev, *media;
        Run *r;
        if (!s)
            return E_INVALID_COMMAND;
        if (!(job = tw_obj(s->job)))
            return E_INVALID_OBJECT;
        type[n] = JSS_SUMMARY, id[n] = NULLID;
        snprintf(rows[n][0], 300, "Summary"), snprintf(rows[n++][1], 300, "%s", job->name);
        if ((r = tw_run(s->job)) && (dev = tw_obj(r->device))) {
            type[n] = JSS_DEVICE, id[n] = dev->id;
            snprintf(rows[n][0], 300, "Device"), snprintf(rows[n++][1], 300, "%s", dev->name);
        }
        if (r && (media = tw_obj(r->media))) {
            type[n] = JSS_MEDIA, id[n] = media->id;
            snprintf(rows[n][0], 300, "Media"), snprintf(rows[n++][1], 300, "%s", media->name);
        }
        if (r) {
            type[n] = JSS_STREAM, id[n] = 1;
            snprintf(rows[n][0], 300, "Stream"), snprintf(rows[n++][1], 300, "1");
        }
    }
    for (int i = 0; i < n && !rc; i++)
        rc = cb(type[i], id[i], rows[i][0], rows[i][1], other);
    return rc;
}

/* a device as "<device> (<machine>)" */
uint32_t DtbGetDeviceName(uint32_t hContext, uint32_t deviceObjectId, char *deviceName)
{
    LOCKED;
    Obj *d, *m;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(d = tw_obj(deviceObjectId)))
        return E_INVALID_OBJECT;
    m = tw_obj(d->parent);
    snprintf(deviceName, 256, m ? "%s (%s)" : "%s", d->name, m ? m->name : "");
    return E_OK;
}

/* Called once when a run ends, completed or stopped, after the job's object took the result
   (status back to not running, out of the queue if it was run only now, its backup written).
   tw_run(job->id) holds the run: state, times, files and bytes done. The job's log and any alert
   of its end are written from here. */
void tw_job_ended(Obj *job)
{
    tw_alert_job_ended(job);
    tw_media_written(job);
    tw_log_run(job);
}
