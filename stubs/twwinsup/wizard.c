/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. The wizards' calls: the backup wizard's default selection, finding a job
   by name, view queries (filters: what a view shows, e.g. the files a media holds), scheduled
   jobs entering the queue, and the date and time helpers of the schedule. */
#include "twwinsup.h"
#include <fnmatch.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define PID_SCHEDULE 0x0100002Du     /* cPID_SCHEDULE_START: the first half of a job's schedule */

#pragma pack(push, 1)
typedef struct {
    uint32_t scheduleType, lastRunTime, startTime, executorObjectId;
    uint16_t tapeSets[4], nextSets[4];
    uint8_t tapeType[4], endOfWeekDay, dayOfWeekMask;
} SchedHead;                         /* the start of cDTB_PRPSCHEDULE */

typedef struct {
    uint32_t year, month, day, hour, minute, second, dayOfWeek, dayOfYear;
} cLOCALTIME;                        /* 32 */
#pragma pack(pop)

typedef uint32_t (*ViewQueryCb)(uint32_t parentsScanned, uint32_t other);

uint32_t DtbSelectObject(uint32_t hContext, uint32_t objectId, uint32_t instanceDate);

typedef struct { uint32_t machine; int server; } Role;             /* seed "role" */
static Role *g_role;
static int n_g_role;

/* role <machine id> <server|workstation>
   written <media id> <job id> <days ago> <object id>[:<its size then>]...: each an instance */
void tw_seed_wizard(const char *kind, char *rest)
{
    char *e;
    if (!strcmp(kind, "role")) {
        Role *r = ADD(g_role);
        r->machine = (uint32_t)strtoul(rest, &e, 10);
        r->server = !strncasecmp(e + strspn(e, " \t"), "server", 6);
    } else {
        uint32_t media = (uint32_t)strtoul(rest, &e, 10), job = (uint32_t)strtoul(e, &e, 10);
        uint32_t when = g_start - (uint32_t)strtoul(e, &e, 10) * 86400u;
        for (char *p = e;; p = e) {
            uint32_t obj = (uint32_t)strtoul(p, &e, 10);
            Obj *o = tw_obj(obj);
            if (e == p)
                break;
            if (o)
                tw_inst_add(o, media, job, when, *e == ':' ? (uint32_t)strtoul(e + 1, &e, 10) : o->size);
        }
    }
}

/* the object itself meets the filter */
static int matches(const cDTB_FILTER *f, Obj *o)
{
    int any = 0, hit = 0;
    for (int i = 0; i < 16; i++)
        if (f->classFilter[i] && f->classFilter[i] != NULLID) {
            any = 1;
            hit |= f->classFilter[i] == o->cls;
        }
    if (any && !hit)
        return 0;
    if ((o->flags & f->flagsRequired) != f->flagsRequired || (o->flags & f->flagsNotAllowed))
        return 0;
    if ((o->attrib & f->attribRequired) != f->attribRequired || (o->attrib & f->attribNotAllowed))
        return 0;
    if (f->includeName[0] && fnmatch(f->includeName, o->name, FNM_CASEFOLD))
        return 0;
    if (f->excludeName[0] && !fnmatch(f->excludeName, o->name, FNM_CASEFOLD))
        return 0;
    if (!tw_filter_ranges(f, o))
        return 0;
    any = hit = 0;
    for (int i = 0; i < 32; i++)
        if (f->mediaObjectId[i] != NULLID) {
            any = 1;
            hit |= tw_inst_on_media(o->id, f->mediaObjectId[i]);
        }
    return !any || hit;
}

static int below_matches(const cDTB_FILTER *f, uint32_t id)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].parent == id && (matches(f, &g_obj[i]) || below_matches(f, g_obj[i].id)))
            return 1;
    return 0;
}

int tw_query_shows(Ctx *x, Obj *o)
{
    const cDTB_FILTER *f = tw_filter_of(x);
    if (!f || matches(f, o))
        return 1;
    if (f->allowParents && below_matches(f, o->id))
        return 1;
    for (Obj *p = tw_obj(o->parent); f->allowChildren && p; p = tw_obj(p->parent))
        if (matches(f, p))
            return 1;
    return 0;
}

/* a filter that lets everything through: no classes, flags, names or media; its ranges are
   unused (any) and span from nothing to the most: dates up to now, any size or count */
uint32_t DtbSetDefaultFilter(int32_t viewType, cDTB_FILTER *filter)
{
    uint32_t now = (uint32_t)time(NULL);
    if (viewType <= 0 || viewType >= VT_MAX)
        return E_INVALID_VIEW;
    memset(filter, 0, sizeof *filter);
    filter->backupTimeOnOrBefore = filter->modifyTimeOnOrBefore = filter->createTimeOnOrBefore = now;
    filter->deleteTimeOnOrBefore = filter->accessTimeOnOrBefore = now;
    filter->maxSize = filter->maxInstances = NULLID;
    filter->allowParents = 1;
    filter->allowChildren = 1;
    for (int i = 0; i < 32; i++)
        filter->mediaObjectId[i] = NULLID;
    return E_OK;
}

/* from now on the context shows what the filter lets through; the callback hears how many
   containers the query left showing */
uint32_t DtbSetViewQuery(uint32_t hContext, const cDTB_FILTER *filter, ViewQueryCb cb, uint32_t other)
{
    uint32_t parents = 0;
    {
        LOCKED;
        Ctx *x = tw_ctx(hContext);
        if (!x)
            return E_INVALID_CONTEXT;
        free(x->query);
        x->query = NULL;
        if (filter) {
            x->query = malloc(sizeof *filter);
            memcpy(x->query, filter, sizeof *filter);
        }
        for (int i = 0; i < n_g_obj; i++)
            if ((g_obj[i].flags & EF_CONTAINER) && tw_query_shows(x, &g_obj[i]))
                parents++;
    }
    return cb ? cb(parents, other) : E_OK;
}

/* an object of the class below parent whose name starts with searchName, in any case */
uint32_t DtbFindObject(uint32_t hContext, uint32_t parentObjectId, uint32_t classId, const char *searchName,
                       uint32_t options, uint32_t *objectId)
{
    LOCKED;
    size_t n = strlen(searchName ? searchName : "");
    (void)options;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!tw_obj(parentObjectId))
        return E_INVALID_OBJECT;
    for (int i = 0; i < n_g_obj; i++)
        if ((classId == NULLID || g_obj[i].cls == classId) && tw_below(g_obj[i].id, parentObjectId)
            && !strncasecmp(g_obj[i].name, searchName ? searchName : "", n)) {
            *objectId = g_obj[i].id;
            return E_OK;
        }
    return E_INVALID_OBJECT;
}

/* cBKPWIZ_*: 1 the server's own machine, 2 every workstation, 3 every server, 4 the whole
   network; each is marked in the job's selection */
uint32_t DtbSelectBackupWizard(uint32_t hContext, uint32_t hSelectContext, uint32_t jobObjectId,
                               uint32_t wizardType)
{
    uint32_t ids[64], rc = E_OK;
    int n = 0;
    {
        LOCKED;
        Ctx *x = tw_ctx(hContext);
        Conn *c;
        if (!x || !(c = tw_conn(x->conn)))
            return E_INVALID_CONTEXT;
        if (!tw_obj(jobObjectId))
            return E_INVALID_OBJECT;
        for (int i = 0; i < n_g_obj && n < 64; i++) {
            Obj *o = &g_obj[i];
            int take = 0;
            if (wizardType == 1)
                take = o->cls == OC_DRIVER_MACHINE && c->server < n_g_srv && !strcasecmp(o->name, g_srv[c->server].name);
            else if (wizardType == 2 || wizardType == 3)
                for (int r = 0; r < n_g_role; r++)
                    take |= g_role[r].machine == o->id && g_role[r].server == (wizardType == 3);
            else if (wizardType == 4)
                take = o->cls == OC_NETWORK_CONTAINER;
            else
                return E_INVALID_COMMAND;
            if (take)
                ids[n++] = o->id;
        }
    }
    for (int i = 0; i < n && !rc; i++)
        rc = DtbSelectObject(hSelectContext, ids[i], NULLID);
    return rc;
}

/* the end of a backup run: the files it did are on its media from now on, one more instance each */
void tw_media_written(Obj *job)
{
    Run *r = tw_run(job->id);
    if (job->cls != OC_JOB_BACKUP || !r || !r->media)
        return;
    for (uint32_t i = 0; i < r->done; i++)
        if (tw_obj(r->files[i]))
            tw_inst_add(tw_obj(r->files[i]), r->media, job->id, (uint32_t)r->end, tw_obj(r->files[i])->size);
}

/* a job added to the database object goes into the home folder of its kind's view */
uint32_t tw_job_folder(Obj *parent, uint32_t cls)
{
    if (parent->parent != NULLID)
        return parent->id;
    switch (cls) {
    case OC_JOB_BACKUP:
        return g_view[VT_JOB_BACKUP].home;
    case OC_JOB_RESTORE:
        return g_view[VT_JOB_RESTORE].home;
    case OC_JOB_VERIFY:
        return g_view[VT_JOB_VERIFY].home;
    }
    return parent->id;
}

/* a schedule with a start time puts the job in the queue, to run then: weekly (4) on the days of
   its weekday mask, else once (1) */
void tw_schedule_put(Ctx *x, Obj *o, uint32_t pid, const void *data, uint32_t size)
{
    const SchedHead *s = data;
    if (pid != PID_SCHEDULE || size < sizeof *s || !s->startTime)
        return;
    o->queued = 1;
    o->owner = tw_conn(x->conn)->user;
    o->runTime = s->startTime;
    o->schedType = s->dayOfWeekMask ? 4 : 1;
}

uint32_t SvcGetLocalSystemTime(uint32_t *pTime)
{
    *pTime = (uint32_t)time(NULL);
    return E_OK;
}

uint32_t SvcConvertToLocalTime(uint32_t srcTime, cLOCALTIME *local)
{
    time_t t = srcTime;
    struct tm tm;
    localtime_r(&t, &tm);
    local->year = (uint32_t)tm.tm_year + 1900;
    local->month = (uint32_t)tm.tm_mon + 1;
    local->day = (uint32_t)tm.tm_mday;
    local->hour = (uint32_t)tm.tm_hour;
    local->minute = (uint32_t)tm.tm_min;
    local->second = (uint32_t)tm.tm_sec;
    local->dayOfWeek = (uint32_t)tm.tm_wday;
    local->dayOfYear = (uint32_t)tm.tm_yday + 1;
    return E_OK;
}

uint32_t SvcGetNumberOfDaysInMonth(uint32_t year, uint32_t month, uint32_t *daysInMonth)
{
    static const uint32_t days[] = { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    if (month < 1 || month > 12)
        return E_INVALID_COMMAND;
    *daysInMonth = days[month - 1] + (month == 2 && year % 4 == 0 && (year % 100 || year % 400 == 0));
    return E_OK;
}

/* Sunday = 0 */
uint32_t SvcGetDayOfWeek(uint32_t year, uint32_t month, uint32_t day, uint32_t *dayOfWeek)
{
    struct tm tm = { 0 };
    tm.tm_year = (int)year - 1900;
    tm.tm_mon = (int)month - 1;
    tm.tm_mday = (int)day;
    tm.tm_hour = 12;
    tm.tm_isdst = -1;
    if (mktime(&tm) == (time_t)-1)
        return E_INVALID_COMMAND;
    *dayOfWeek = (uint32_t)tm.tm_wday;
    return E_OK;
}

/* the whole of s read with one of the formats */
static int parse(const char *s, const char *const *formats, struct tm *tm)
{
    for (; *formats; formats++) {
        struct tm t = *tm;
        const char *e = strptime(s, *formats, &t);
        if (e && !e[strspn(e, " ")]) {
            *tm = t;
            return 1;
        }
    }
    return 0;
}

/* the date and time as SvcGetDateTimeString writes them (short, long or fixed; a short date may
   carry its time, which a time string overrides); an empty date is the day of "current" (0: now),
   an empty time midnight */
uint32_t SvcParseDateTimeString(uint32_t current, const char *dateString, const char *timeString,
                                uint32_t *timeValue)
{
    static const char *const dates[] = { "%m/%d/%y", "%m/%d/%Y", "%A, %B %d, %Y", "%m/%d/%y %I:%M %p", NULL };
    static const char *const times[] = { "%I:%M %p", "%I:%M:%S %p", "%H:%M:%S", "%H:%M", NULL };
    time_t t = current ? current : time(NULL);
    struct tm tm, want;
    localtime_r(&t, &tm);
    tm.tm_hour = tm.tm_min = tm.tm_sec = 0;
    if (dateString && dateString[strspn(dateString, " ")] && !parse(dateString, dates, &tm))
        return E_INVALID_DATE_TIME;
    if (timeString && timeString[strspn(timeString, " ")] && !parse(timeString, times, &tm))
        return E_INVALID_DATE_TIME;
    tm.tm_isdst = -1;
    want = tm;
    if ((t = mktime(&tm)) == (time_t)-1 || tm.tm_mday != want.tm_mday || tm.tm_mon != want.tm_mon)
        return E_INVALID_DATE_TIME;  /* e.g. 02/30 */
    *timeValue = (uint32_t)t;
    return E_OK;
}
