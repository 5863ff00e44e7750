/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Reports: the reports the server offers, each a list of the server's
   objects of some classes (jobs, media, devices) below a starting object, printed through the
   caller's print callbacks into the file the open callback opened. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint32_t (*EnumReportsCb)(uint32_t reportId, const char *description, const char *explanation,
                                  uint32_t other);

#pragma pack(push, 1)
typedef struct { uint32_t reportId, baseObjectId; char description[256]; } _tagDBRPTINF;

typedef struct _tagDBPRN {           /* the print control block, as Backup's NativeTypes.cs lays it */
    uint32_t baseObjectId, rangeMin, rangeMax;
    uint32_t (*open)(struct _tagDBPRN *p);
    uint32_t (*line)(struct _tagDBPRN *p, uint8_t *line);
    uint32_t (*page)(struct _tagDBPRN *p);
    uint32_t (*close)(struct _tagDBPRN *p);
    uint32_t (*abort)(struct _tagDBPRN *p, uint32_t abortFlags);
    FILE *file;                      /* set by the open callback */
    char fileName[260];
} _tagDBPRN;
#pragma pack(pop)

uint32_t DtbGetJobStatusText(uint32_t jobStatus, char **message);
uint32_t SvcGetDateTimeString(uint32_t t, int32_t format, char *pString);

/* each report lists the objects whose class lies in [lo, hi], starting by default at the first
   object of class base (0: the tree root) */
static const struct {
    uint32_t id;
    const char *description, *explanation;
    uint32_t lo, hi, base;
} g_rpt[] = {
    { 1, "Job Report", "Lists the backup, restore and verify jobs below the starting object: when each "
      "runs next, its state and its last backup.", OC_JOB_BACKUP, OC_JOB_VERIFY, 0 },
    { 2, "Media Report", "Lists the media below the starting object, with the data each holds and when "
      "it was last written.", OC_MEDIA, OC_MEDIA, OC_MEDIA_CONTAINER },
    { 3, "Device Report", "Lists the machines, devices and drivers below the starting object.", 0x300, 0x3FF,
      OC_NETWORK_CONTAINER },
};
#define NRPT (int)(sizeof g_rpt / sizeof g_rpt[0])

static int report_of(uint32_t reportId)
{
    for (int i = 0; i < NRPT; i++)
        if (g_rpt[i].id == reportId)
            return i;
    return -1;
}

uint32_t DtbEnumReports(EnumReportsCb cb, uint32_t other)
{
    uint32_t rc = 0;
    for (int i = 0; i < NRPT && !rc; i++)
        rc = cb(g_rpt[i].id, g_rpt[i].description, g_rpt[i].explanation, other);
    return rc;
}

uint32_t DtbGetReportInfo(uint32_t hContext, uint32_t reportId, _tagDBRPTINF *info)
{
    LOCKED;
    int r = report_of(reportId);
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (r < 0)
        return E_INVALID_COMMAND;
    memset(info, 0, sizeof *info);
    info->reportId = reportId;
    info->baseObjectId = NULLID;
    for (int i = 0; i < n_g_obj && info->baseObjectId == NULLID; i++)
        if (g_rpt[r].base ? g_obj[i].cls == g_rpt[r].base : g_obj[i].parent == NULLID)
            info->baseObjectId = g_obj[i].id;
    tw_copy(info->description, g_rpt[r].description, sizeof info->description);
    return E_OK;
}

typedef struct { char **line; int n; } Lines;

static void add(Lines *l, const char *fmt, const char *a, const char *b, const char *c, const char *d)
{
    char buf[1024];
    snprintf(buf, sizeof buf, fmt, a, b, c, d);
    l->line = realloc(l->line, (l->n + 1) * sizeof *l->line);
    l->line[l->n++] = strdup(buf);
}

static void when(uint32_t t, const char *none, char *buf)
{
    if (t)
        SvcGetDateTimeString(t, 2 | 0x10, buf);
    else
        strcpy(buf, none);
}

/* the line(s) of one object of the report, numbered num */
static void entry(Lines *l, int r, Obj *k, const char *path, int num)
{
    char a[16], b[64], c[64], *state;
    Cls *cls = tw_cls(k->cls);
    snprintf(a, sizeof a, "%4d  ", num);
    if (g_rpt[r].id == 1) {
        DtbGetJobStatusText(k->status, &state);
        when(k->queued ? k->runTime : 0, "not scheduled", b);
        when(k->btime, "never", c);
        add(l, "%s%s", a, path, 0, 0);
        add(l, "      next run: %s, state: %s, last backup: %s", b, state, c, 0);
        free(state);
    } else if (g_rpt[r].id == 2) {
        snprintf(b, sizeof b, "%.1f MB", k->size / 1048576.0);
        when(k->mtime, "never", c);
        add(l, "%s%s  (%s, written %s)", a, path, b, c);
    } else
        add(l, "%s%s  (%s)", a, path, cls ? cls->name : "", 0);
}

/* the objects of the report's classes below o, numbered in tree order; with a range (max not
   0) only the numbers min..max are printed */
static void walk(Lines *l, int r, Obj *o, const char *path, _tagDBPRN *p, uint32_t *num)
{
    char sub[1024];
    for (int i = 0; i < n_g_obj; i++) {
        Obj *k = &g_obj[i];
        if (k->parent != o->id)
            continue;
        snprintf(sub, sizeof sub, "%s%s%s", path, path[0] ? "\\" : "", k->name);
        if (k->cls >= g_rpt[r].lo && k->cls <= g_rpt[r].hi && ++*num
            && (!p->rangeMax || (*num >= p->rangeMin && *num <= p->rangeMax)))
            entry(l, r, k, sub, (int)*num);
        walk(l, r, k, sub, p, num);
    }
}

/* The printer: the open callback opens the file, every line goes to the line callback and is
   written to that file, the close callback ends the report and the file is closed; if the
   line callback refuses a line the abort callback closes the file. */
uint32_t DtbPrintReport(uint32_t hContext, uint32_t reportId, _tagDBPRN *p)
{
    Lines l = { NULL, 0 };
    char now[64], count[32];
    uint32_t rc = E_OK;
    uint32_t num = 0;
    int r;
    {
        LOCKED;
        Obj *base = tw_obj(p->baseObjectId);
        if (!tw_ctx(hContext))
            return E_INVALID_CONTEXT;
        if ((r = report_of(reportId)) < 0)
            return E_INVALID_COMMAND;
        if (!base)
            return E_INVALID_OBJECT;
        SvcGetDateTimeString((uint32_t)time(NULL), 2 | 0x10, now);
        add(&l, "%s", g_rpt[r].description, 0, 0, 0);
        add(&l, "Starting object: %s", base->name, 0, 0, 0);
        add(&l, "Printed: %s", now, 0, 0, 0);
        add(&l, "", 0, 0, 0, 0);
        walk(&l, r, base, "", p, &num);
        snprintf(count, sizeof count, "%u", num);
        add(&l, "", 0, 0, 0, 0);
        add(&l, "%s entries in all.", count, 0, 0, 0);
        tw_trace("Report %s printed for %s.", g_rpt[r].description, base->name);
    }
    p->file = NULL;
    p->open(p);
    if (!p->file)
        rc = E_FILE_NOT_FOUND;
    else {
        p->page(p);
        for (int i = 0; i < l.n && !rc; i++)
            if (p->line(p, (uint8_t *)l.line[i]))
                rc = E_INVALID_COMMAND;
            else
                fprintf(p->file, "%s\n", l.line[i]);
        if (rc)
            p->abort(p, 1);
        else {
            p->close(p);
            fclose(p->file);
        }
        p->file = NULL;
    }
    for (int i = 0; i < l.n; i++)
        free(l.line[i]);
    free(l.line);
    return rc;
}
