/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Filters: the filter a view shows through (set as a filter or as a query,
   kept per context), a job's saved filter (its selection views show through it), the date, size
   and instance ranges of a filter, and the texts that describe them. What a filter lets through
   by name, attributes and media is decided in wizard.c (tw_query_shows). */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FM_ANY         0             /* range modes, as Page_DateRange lists them */
#define FM_BETWEEN     1
#define FM_NOT_BETWEEN 2
#define FM_LESS_THAN   3
#define FM_GREATER_THAN 4

uint32_t DtbSetDefaultFilter(int32_t viewType, cDTB_FILTER *filter);
uint32_t SvcGetDateTimeString(uint32_t t, int32_t format, char *pString);

static const cDTB_FILTER *saved(uint32_t job)
{
    Prop *p = job ? tw_prop(job, PID_JOB_FILTER) : NULL;
    return p && p->size == sizeof(cDTB_FILTER) ? (const cDTB_FILTER *)p->data : NULL;
}

/* the context's own filter or query, else (a job's selection) the job's saved filter */
const cDTB_FILTER *tw_filter_of(Ctx *x)
{
    return x->query ? x->query : saved(x->job);
}

void tw_filter_save(Ctx *x)
{
    Prop *p;
    if (!x->query)
        return;                      /* not set in this context: the saved one stays */
    if (!(p = tw_prop(x->job, PID_JOB_FILTER))) {
        p = ADD(g_prop);
        p->obj = x->job;
        p->pid = PID_JOB_FILTER;
    }
    p->data = realloc(p->data, sizeof(cDTB_FILTER));
    p->size = sizeof(cDTB_FILTER);
    memcpy(p->data, x->query, sizeof(cDTB_FILTER));
}

static int in_range(uint32_t mode, uint32_t v, uint32_t low, uint32_t high)
{
    switch (mode) {
    case FM_BETWEEN:
        return v >= low && v <= high;
    case FM_NOT_BETWEEN:
        return v < low || v > high;
    case FM_LESS_THAN:
        return v < high;
    case FM_GREATER_THAN:
        return v > low;
    }
    return 1;
}

/* Folders, volumes and machines have no dates, size or instances of their own: while a range is
   set they show only for what they hold (the filter's "parents"). */
int tw_filter_ranges(const cDTB_FILTER *f, Obj *o)
{
    uint32_t first;
    if (o->flags & EF_CONTAINER)
        return !(f->backupMode || f->modifyMode || f->createMode || f->deleteMode || f->accessMode
                 || f->sizeMode || f->instanceMode);
    return in_range(f->backupMode, o->btime, f->backupTimeOnOrAfter, f->backupTimeOnOrBefore)
        && in_range(f->modifyMode, o->mtime, f->modifyTimeOnOrAfter, f->modifyTimeOnOrBefore)
        && in_range(f->createMode, o->ctime, f->createTimeOnOrAfter, f->createTimeOnOrBefore)
        && in_range(f->deleteMode, 0, f->deleteTimeOnOrAfter, f->deleteTimeOnOrBefore)
        && in_range(f->accessMode, o->atime, f->accessTimeOnOrAfter, f->accessTimeOnOrBefore)
        && in_range(f->sizeMode, o->size, f->minSize, f->maxSize)
        && in_range(f->instanceMode, tw_inst_count(o->id, &first), f->minInstances, f->maxInstances);
}

/* the context's filter: its own, else its job's saved one, else the default of its view */
uint32_t DtbGetViewFilter(uint32_t hContext, cDTB_FILTER *filter)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    const cDTB_FILTER *f;
    if (!x)
        return E_INVALID_CONTEXT;
    if ((f = tw_filter_of(x)))
        *filter = *f;
    else
        DtbSetDefaultFilter((int32_t)x->viewType, filter);
    return E_OK;
}

/* from now on the context shows what the filter lets through; saving a job keeps it */
uint32_t DtbSetViewFilter(uint32_t hContext, const cDTB_FILTER *filter)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    if (!x)
        return E_INVALID_CONTEXT;
    if (!x->query)
        x->query = malloc(sizeof *filter);
    memcpy(x->query, filter, sizeof *filter);
    return E_OK;
}

/* "<what> between <low> and <high>", "... before/after ...", or the "any" text */
static void range_text(char *out, uint32_t mode, const char *low, const char *high, const char *any,
                       const char *less, const char *more, const char *unit)
{
    switch (mode) {
    case FM_BETWEEN:
        sprintf(out, "Between %s and %s%s", low, high, unit);
        break;
    case FM_NOT_BETWEEN:
        sprintf(out, "Not between %s and %s%s", low, high, unit);
        break;
    case FM_LESS_THAN:
        sprintf(out, "%s %s%s", less, high, unit);
        break;
    case FM_GREATER_THAN:
        sprintf(out, "%s %s%s", more, low, unit);
        break;
    default:
        strcpy(out, any);
    }
}

uint32_t DtbFormatFilterDate(uint32_t mode, uint32_t begin, uint32_t end, char *outputString)
{
    char low[64], high[64];
    SvcGetDateTimeString(begin, 0x12, low);     /* short date and time */
    SvcGetDateTimeString(end, 0x12, high);
    range_text(outputString, mode, low, high, "Any date", "Before", "After", "");
    return E_OK;
}

uint32_t DtbFormatFilterSize(uint32_t mode, uint32_t smallest, uint32_t largest, char *outputString)
{
    char low[16], high[16];
    sprintf(low, "%u", smallest);
    sprintf(high, "%u", largest);
    range_text(outputString, mode, low, high, "Any size", "Less than", "More than", " bytes");
    return E_OK;
}

uint32_t DtbFormatFilterInstances(uint32_t mode, uint32_t minCount, uint32_t maxCount, char *outputString)
{
    char low[16], high[16];
    sprintf(low, "%u", minCount);
    sprintf(high, "%u", maxCount);
    range_text(outputString, mode, low, high, "Any number of instances", "Less than", "More than", " instances");
    return E_OK;
}
