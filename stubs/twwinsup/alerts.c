/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Alerts: a job raises one when it needs the operator (a media to insert, a
   file it cannot read, a run stopped before its end); the console lists, shows and answers them,
   and the answer goes to the job.
   The server's trace file <InstallPath>/<prefix>Trace.txt, a line for what the server does. */
#include "twwinsup.h"
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint32_t (*EnumAlertsCb)(uint32_t hAlert, cDTB_ALERT *alert, uint32_t other1, uint32_t other2);

uint32_t SvcExpandString(char *string);
const char *SvcGetErrorMessagePtr(uint32_t errorCode);

Alert *g_alert;
int n_g_alert;
static uint32_t g_lastAlert;
static char g_trace[4096];           /* the trace file, once SvcInitialize named the install folder */

/* installFile: <InstallPath>\<prefix>admin.exe, as the console passes it to SvcInitialize */
void tw_trace_at(const char *installFile)
{
    LOCKED;
    char name[64] = "$prefix$Trace.txt";
    const char *bs = installFile ? strrchr(installFile, '\\') : NULL;
    const char *sl = installFile ? strrchr(installFile, '/') : NULL;
    if (g_trace[0] || !(bs || sl))
        return;
    if (!bs || (sl && sl > bs))
        bs = sl;
    SvcExpandString(name);
    snprintf(g_trace, sizeof g_trace, "%.*s/%s", (int)(bs - installFile), installFile, name);
    tw_trace("Backup server started.");
}

void tw_trace(const char *fmt, ...)
{
    LOCKED;
    time_t t = time(NULL);
    struct tm tm;
    char when[32];
    va_list ap;
    FILE *f;
    if (!g_trace[0] || !(f = fopen(g_trace, "a")))
        return;
    localtime_r(&t, &tm);
    strftime(when, sizeof when, "%m/%d/%Y %H:%M:%S", &tm);
    fprintf(f, "%s  ", when);
    va_start(ap, fmt);
    vfprintf(f, fmt, ap);
    va_end(ap);
    fputs("\n", f);
    fclose(f);
}

static const char *name_of(uint32_t id)
{
    Obj *o = tw_obj(id);
    return o ? o->name : "";
}

uint32_t tw_raise_alert(uint32_t code, uint32_t flags, uint32_t job, uint32_t device, uint32_t media,
                        const char *text)
{
    LOCKED;
    Alert *a = ADD(g_alert);
    a->id = ++g_lastAlert;
    a->a.alertCode = code;
    a->a.alertFlags = flags;
    a->a.objectId1 = job;
    a->a.objectId2 = device;
    a->a.objectId3 = media;
    a->a.alertTime = (uint32_t)time(NULL);
    tw_copy(a->a.other, text, sizeof a->a.other);
    tw_trace("Alert %u raised by job %s: %s", a->id, name_of(job), SvcGetErrorMessagePtr(code));
    return a->id;
}

/* the run ended: completed, or stopped (cJS_TERMINATED) before it got through its files, which
   the operator is told of by an alert */
void tw_alert_job_ended(Obj *job)
{
    LOCKED;
    Run *r = tw_run(job->id);
    char text[252];
    if (!r)
        return;
    tw_trace("Job %s %s, %u of %u files done.", job->name, r->state == 36 ? "stopped" : "completed", r->done,
             r->nfiles);
    if (r->state != 36)
        return;
    snprintf(text, sizeof text, "The job was stopped before it completed: %u of %u files were done.", r->done,
             r->nfiles);
    tw_raise_alert(177, 0x01010001u, job->id, r->device, r->media, text);
}

static Alert *alert_of(uint32_t hAlert)
{
    for (int i = 0; i < n_g_alert; i++)
        if (g_alert[i].id == hAlert)
            return &g_alert[i];
    return NULL;
}

static Conn *logged_in(uint32_t hConn)
{
    Conn *c = tw_conn(hConn);
    return c && c->user ? c : NULL;
}

/* the pending alerts of the job objectId (NULLID: all), oldest first; a non-zero callback
   result ends the walk and is returned */
uint32_t DtbEnumAlerts(uint32_t hConn, uint32_t objectId, EnumAlertsCb cb, uint32_t other1, uint32_t other2)
{
    Alert *list;
    uint32_t rc = 0;
    int n = 0;
    {
        LOCKED;
        if (!logged_in(hConn))
            return E_INVALID_CONN;
        list = malloc((n_g_alert + 1) * sizeof *list);
        for (int i = 0; i < n_g_alert; i++)
            if (objectId == NULLID || g_alert[i].a.objectId1 == objectId)
                list[n++] = g_alert[i];
    }
    for (int i = 0; i < n && !rc; i++)
        rc = cb(list[i].id, &list[i].a, other1, other2);
    free(list);
    return rc;
}

uint32_t DtbGetAlertRequest(uint32_t hConn, uint32_t hAlert, cDTB_ALERT *alert)
{
    LOCKED;
    Alert *a;
    if (!logged_in(hConn))
        return E_INVALID_CONN;
    if (!(a = alert_of(hAlert)))
        return E_ALERT_NOT_FOUND;
    *alert = a->a;
    return E_OK;
}

/* the alert as the operator reads it: what went wrong, what the job asks, the objects named */
uint32_t DtbFormatAlert(uint32_t hContext, cDTB_ALERT *alert, char *output)
{
    static const char *label[] = { "Job", "Device", "Media" };
    uint32_t ids[3] = { alert->objectId1, alert->objectId2, alert->objectId3 };
    char buf[1000];
    size_t n;
    LOCKED;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    n = (size_t)snprintf(buf, sizeof buf, "%s", SvcGetErrorMessagePtr(alert->alertCode));
    if (alert->other[0] && n < sizeof buf)
        n += (size_t)snprintf(buf + n, sizeof buf - n, "\n%.*s", (int)sizeof alert->other, alert->other);
    for (int i = 0; i < 3; i++)
        if (tw_obj(ids[i]) && n < sizeof buf)
            n += (size_t)snprintf(buf + n, sizeof buf - n, "\n%s: %s", label[i], name_of(ids[i]));
    strcpy(output, buf);
    return E_OK;
}

/* response: one of the answers the alert's flags offer; the job that raised it gets it and the
   alert is gone */
uint32_t DtbSendAlertResponseWithInfo(uint32_t hConn, uint32_t hAlert, uint32_t response, uint32_t *otherInfo)
{
    LOCKED;
    Conn *c = logged_in(hConn);
    Alert *a;
    Obj *job;
    (void)otherInfo;
    if (!c)
        return E_INVALID_CONN;
    if (!(a = alert_of(hAlert)))
        return E_ALERT_NOT_FOUND;
    if (!(response & a->a.alertFlags & (AF_OK | AF_RETRY | AF_CANCEL)))
        return E_INVALID_COMMAND;
    if ((job = tw_obj(a->a.objectId1)))
        job->alertAnswer = response;
    tw_trace("Alert %u of job %s answered %s by %s.", a->id, name_of(a->a.objectId1),
             response & AF_CANCEL ? "Abort" : response & AF_RETRY ? "Retry" : "Continue", name_of(c->user));
    memmove(a, a + 1, (size_t)(g_alert + --n_g_alert - a) * sizeof *a);
    return E_OK;
}
