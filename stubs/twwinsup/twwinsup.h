/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Shared declarations: record layouts of the calls (Pack 1, as the managed
   wrapper marshals them) and the process state the calls work on. */
#ifndef TWWINSUP_H
#define TWWINSUP_H
#define _GNU_SOURCE
#include <stdint.h>
#include <stddef.h>
#include <pthread.h>

/* error codes (text and long text in errors.txt) */
#define E_OK              0
#define E_END             1    /* cTWERR_END: no more entries */
#define E_FILE_NOT_FOUND  11
#define E_INVALID_COMMAND 24
#define E_INVALID_CONN    28
#define E_DUPLICATE       54
#define E_INVALID_OBJECT  60
#define E_SERVER_NOT_FOUND 201
#define E_LOGIN_FAILED    202
#define E_INVALID_CONTEXT 203
#define E_INVALID_VIEW    204
#define E_INVALID_PROFILE 205
#define E_BUFFER_SMALL    206
#define E_INVALID_CLASS   207
#define E_ACCESS_DENIED   208
#define E_OBJECT_LOCKED   209

#define NULLID      0xFFFFFFFFu
#define OBJID_HOME  0xFFFFFFFEu      /* cOBJID_* reserved ids */
#define OBJID_SECURITY 0xFFFFFFFDu
#define OBJID_NETWORK 0xFFFFFFFCu
#define OBJID_LOGGED_USER 0xFFFFFFFBu
#define OBJID_LOGGED_HOME 0xFFFFFFFAu
#define OBJID_DATABASE 0xFFFFFFF9u
#define OBJID_ROOT  0u

#define EF_SYSTEM    0x04u           /* cEF_* object flags */
#define EF_CONTAINER 0x08u

#define LF_EVAL      0x01u           /* cLF_EVAL */
#define EVAL_DAYS    30              /* the evaluation licence runs out this many days after start */

#define VT_JOB_BACKUP 1              /* cVT_* view types */
#define VT_JOB_VERIFY 2
#define VT_JOB_RESTORE 3
#define VT_MAX 15

#define OC_NETWORK_CONTAINER 0x201   /* cOC_* classes the code looks at */
#define OC_SECURITY_CONTAINER 0x202
#define OC_JOB_CONTAINER 0x203
#define OC_MEDIA_CONTAINER 0x204
#define OC_DRIVER_DEVICE 0x302
#define OC_DRIVER_AUTOLOADER 0x304
#define OC_DRIVER_MACHINE 0x30B
#define OC_VOLUME  0x400
#define OC_DIRECTORY 0x401
#define OC_FILE    0x402
#define OC_USER    0x403
#define OC_GROUP   0x404
#define OC_MEDIA   0x500
#define OC_JOB_BACKUP 0x501
#define OC_JOB_RESTORE 0x502
#define OC_JOB_VERIFY 0x503

#define SS_ALL      0x8000007Fu      /* cSS_GEN_* rights */
#define SS_MODIFY   0x04u
#define SS_DELETE   0x08u
#define SS_CREATE   0x02u

#define PID_GENERIC 0x41000001u      /* cPID_* */
#define PID_LOGIN_CONTROL 0x01000006u

#pragma pack(push, 1)
typedef struct {
    uint32_t objectId, nextObjectId, prevObjectId, childObjectId, parentObjectId, firstInstanceId;
    int32_t classId;
    uint32_t flags, attributes, instanceCount, childInstanceCount;
    uint32_t accessTime, modifyTime, createTime, deleteTime, backupTime, loadedTime, dataSize;
    uint32_t other1, other2;
    uint8_t filler, gap[2], nameSpace;
    char name[256];
} cDTB_OBJECT;                       /* 340 */

typedef struct {
    int32_t classId;
    uint32_t effectiveRights, attributes, flags;
    uint32_t backupTime, createTime, deleteTime, modifyTime, accessTime, dataSize;
    char className[33];
    char name[256];
} cDTB_PRPGENERIC;                   /* 329 */

typedef struct { uint32_t type, net; uint8_t addr[12]; } XPTADDR;   /* 20 */

typedef struct { uint8_t menuBits[128]; uint32_t newClassIds[32]; } tagCONTEXTINFO;
typedef struct { uint32_t classId; char className[33]; } _tagDBCLASSINFO;
#pragma pack(pop)

#pragma GCC visibility push(hidden)

typedef struct {                     /* one object of the store */
    uint32_t id, parent, cls, flags, attrib, size, ctime, mtime, atime, btime;
    char name[256];
    int queued;                      /* job in the queue: */
    uint32_t owner, runTime, schedType, status, pctDone, pctFail;
    uint32_t lockConn;               /* connection holding the lock, 0: none */
    int temp;                        /* added, not yet saved: the views don't show it */
    uint32_t alertAnswer;            /* job: the last answer (cAF_OK, RETRY, CANCEL) to an alert it raised */
} Obj;

typedef struct { uint32_t cls; int container; char name[33]; uint32_t pages[16]; int npages; } Cls;
typedef struct { uint32_t obj, rights; char password[48]; } User;
typedef struct { uint32_t obj, pid, size; unsigned char *data; } Prop;
typedef struct { uint32_t obj, hive; char *text; } Hive;
typedef struct { char *section, *key, *value; } ProfVal;
typedef struct { char name[64]; uint32_t wizardMask; } Server;
typedef struct { uint32_t home; uint32_t hide[8]; int nhide; } View;
typedef struct { int used; int server; uint32_t user; char purpose[32]; uint32_t since; } Conn;  /* user 0: not logged in */
typedef struct { int used; uint32_t conn, viewType;
                 uint32_t job, *sel; int nsel;  /* job: an open job (jobsel.c), sel: nsel entries */
                 void *query; } Ctx;            /* query: the view's query (wizard.c) */
typedef struct { uint32_t id; const char *text; } Msg;
typedef struct { Msg *m; int n, cap; } Tab;

#define LIST(T, a) extern T *a; extern int n_##a
LIST(Obj, g_obj); LIST(Cls, g_cls); LIST(User, g_user); LIST(Prop, g_prop); LIST(Hive, g_hive);
LIST(ProfVal, g_prof); LIST(Server, g_srv); LIST(Conn, g_conn); LIST(Ctx, g_ctx);
extern View g_view[VT_MAX];
extern uint32_t g_start;             /* time the state was set up */
extern Tab g_msgs, g_errs;

void *tw_grow(void *pa, int *n, size_t size);   /* append one zeroed element to *pa, return it */
#define ADD(a) ((__typeof__(a))tw_grow(&(a), &n_##a, sizeof *(a)))

int tw_lock(void);
void tw_unlockp(int *p);
#define LOCKED int tw_lk_ __attribute__((cleanup(tw_unlockp), unused)) = tw_lock()
uint32_t tw_init(void);              /* load seed.txt once; 0 or an error code */
void tw_path(const char *file, char *buf, size_t n);
uint32_t tw_load_tab(Tab *t, const char *file);
const char *tw_tab_get(Tab *t, uint32_t id);
void tw_copy(char *dst, const char *src, size_t n);

Obj *tw_obj(uint32_t id);
Cls *tw_cls(uint32_t cls);
User *tw_user(uint32_t obj);
Prop *tw_prop(uint32_t obj, uint32_t pid);
Obj *tw_first(uint32_t cls);          /* the first object of the class */
int tw_below(uint32_t id, uint32_t ancestor);   /* id lies somewhere below ancestor */
Obj *tw_add_obj(uint32_t id, uint32_t parent, uint32_t cls, uint32_t flags, const char *name);
Conn *tw_conn(uint32_t h);
void tw_drop_views(uint32_t hConn);  /* releases the connection's contexts and locks */
Ctx *tw_ctx(uint32_t h);             /* a context whose connection is logged in, or NULL */
uint32_t tw_licence_expiry(void);

/* alerts, the server's trace file, reports (alerts.c, reports.c) */
#define E_ALERT_NOT_FOUND 1501
#define AF_OK     1u                 /* cAF_* alert flags: the answers an alert takes */
#define AF_RETRY  2u
#define AF_CANCEL 4u
#pragma pack(push, 1)
typedef struct {
    uint32_t alertCode, alertFlags, objectId1, objectId2, objectId3;   /* job, device, media */
    char other[252];                 /* what the job asks for, as text */
    uint32_t alertTime;
} cDTB_ALERT;                        /* 276 */
#pragma pack(pop)
typedef struct { uint32_t id; cDTB_ALERT a; } Alert;               /* a pending alert */
LIST(Alert, g_alert);
uint32_t tw_raise_alert(uint32_t code, uint32_t flags, uint32_t job, uint32_t device, uint32_t media,
                        const char *text);   /* the new alert's handle */
void tw_trace_at(const char *installFile);    /* the trace file goes beside this file */
void tw_trace(const char *fmt, ...) __attribute__((format(printf, 1, 2)));
void tw_alert_job_ended(Obj *job);  /* a run ended (tw_job_ended): its trace line, the alert of a stopped run */

/* logs.c: object hives, job logs, media requirements */
#define PID_LOGS 0x01000003u         /* cPID_LOGS */
#define MAX_LOGS 64                  /* cMAX_LOGS: slots of a job's logs property */
void tw_hive_put(uint32_t obj, uint32_t hive, const char *text);   /* make or replace a hive's text */
void tw_log_add(uint32_t obj, int slot, uint32_t time, const char *text);  /* slot < 0: a free one */
void tw_logs_kept(uint32_t obj);     /* drop the texts of the log slots emptied */
void tw_log_run(Obj *job);           /* the log of the job's run that just ended (tw_run) */

/* wizards (wizard.c): view queries, the backup wizard's selection, scheduled jobs */
#define E_INVALID_DATE_TIME 1201
int tw_query_shows(Ctx *x, Obj *o);  /* the context's view query (if any) lets the object show */
void tw_seed_wizard(const char *kind, char *rest);   /* seed.txt "role" and "written" lines */
uint32_t tw_job_folder(Obj *parent, uint32_t cls);  /* where a job added to the database goes */
void tw_media_written(Obj *job);     /* the files a backup run did are on its media */
void tw_schedule_put(Ctx *x, Obj *o, uint32_t pid, const void *data, uint32_t size);   /* queues a scheduled job */
/* security.c: users and groups, rights, passwords, set and logon control properties */
#define PID_TRUSTEE 0x41000007u      /* cPID_TRUSTEE, cPID_RIGHTS, cPID_GROUPS, cPID_MEMBERS, cPID_EQUIV */
#define PID_RIGHTS  0x41000008u
#define PID_GROUPS  0x41000009u
#define PID_MEMBERS 0x4100000Au
#define PID_EQUIV   0x4100000Bu
#define PID_MEMBERS_OF 0x41000041u   /* DTB_PROP_MEMBERS_OF of the wrapper */
#define SET_SLOTS 125
typedef struct { uint32_t objectId[SET_SLOTS], otherInfo[SET_SLOTS]; } SetProp;  /* cDTB_PRPSET */
void tw_sec_default(Obj *o, uint32_t pid, uint32_t size, void *property);  /* a property never put */
void tw_sec_put(Obj *o, uint32_t pid);          /* after a put: the other side of a membership */
uint32_t tw_sec_login(uint32_t user);           /* at login: logon control, then the user's rights */
void tw_sec_gone(uint32_t id);                  /* an object removed: out of every set */
void tw_sec_seed(char *spec);        /* seed: "<object id> <pid> <id>[:<other info>]..." */

/* what a job backs up, restores or verifies, and its options (jobsel.c) */
#define PID_SELECTION       0x41000012u  /* a job's saved selection: SelEntry records */
#define PID_BKP_JOB_OPTIONS 0x01000015u  /* one cDTB_PRPJOBOPTIONS per job, read and written */
#define PID_VER_JOB_OPTIONS 0x01000016u  /* under any of the three ids */
#define PID_RST_JOB_OPTIONS 0x01000017u
#define JOB_OPTIONS_PID(pid) ((pid) == PID_VER_JOB_OPTIONS || (pid) == PID_RST_JOB_OPTIONS ? PID_BKP_JOB_OPTIONS : (pid))
#define VT_SELECT_BACKUP 6           /* the selection views; a job's selection is rooted at their home */
#define VT_SELECT_DEVICE 9

#pragma pack(push, 1)
typedef struct {
    uint32_t numberPasses, passDelay, openMode, jobOptions;
    uint32_t mediaObjectId[16], deviceObjectId[16];
    uint32_t minimumInstances, daysSinceLastAccess, autoFormatParentFolder;
    char autoFormatName[256], autoFormatPassword[48];
    uint32_t compType, encrType;
} cDTB_PRPJOBOPTIONS;                /* 468 */
#pragma pack(pop)

typedef struct { uint32_t obj, on, date; } SelEntry;   /* an object marked (on) or unmarked in a job */

uint32_t tw_sel_flags(Ctx *x, Obj *o); /* cEF_OBJECT_SELECTED / cEF_CHILDREN_SELECTED of o in x's job */
int tw_sel_hidden(Ctx *x, Obj *o);       /* a restore or verify selection shows only what was backed up (has an instance) */
void tw_job_options(Obj *o, cDTB_PRPJOBOPTIONS *p);  /* the options of a job that has none stored */
int tw_job_selects(uint32_t job, Obj *o);           /* o is marked in the job's saved selection */
void tw_seed_jobsel(const char *kind, char *rest);   /* seed.txt "jobopt" and "select" lines */
/* run.c: running jobs (run, stop, pause, continue), their status, the end of a run */
#define E_JOB_RUNNING     230
#define E_JOB_NOT_RUNNING 231
#define E_JOB_NOT_PAUSED  232
#define E_JOB_PAUSED      233
typedef struct {                     /* a job's latest run */
    uint32_t job, state;             /* job object id, cJS_* state */
    double start, pausedAt, pausedFor, end;   /* seconds of the clock */
    uint32_t device, media, wasQueued;        /* wasQueued: in the queue before it was run */
    uint32_t *files, nfiles, done, current;   /* the files it works on, how many done, the current one */
    uint64_t total, doneBytes;
} Run;
void tw_run_seed(const char *kind, const char *rest);   /* seed.txt jobrate */
Run *tw_run(uint32_t job);           /* the job's latest run, or NULL */
void tw_jobs_tick(void);             /* running jobs advance to the clock; ended ones finish */
void tw_job_ended(Obj *job);         /* called once when a run ends: writes what the end leaves */

/* filters (filters.c): a view's filter or query, a job's saved filter, their date, size and
   instance ranges (the name, attribute and media parts: wizard.c) */
#define PID_JOB_FILTER 0x41000013u   /* a job's saved filter: one cDTB_FILTER */
#pragma pack(push, 1)
typedef struct {
    uint32_t classFilter[16];
    uint32_t browseMode, flagsRequired, flagsNotAllowed, backupMode, backupTimeOnOrAfter, backupTimeOnOrBefore;
    uint32_t modifyMode, modifyTimeOnOrAfter, modifyTimeOnOrBefore, createMode, createTimeOnOrAfter,
        createTimeOnOrBefore;
    uint32_t deleteMode, deleteTimeOnOrAfter, deleteTimeOnOrBefore, accessMode, accessTimeOnOrAfter,
        accessTimeOnOrBefore;
    uint32_t sizeMode, minSize, maxSize, instanceMode, minInstances, maxInstances;
    uint32_t attribRequired, attribNotAllowed, allowParents, allowChildren, nameMode;
    char includeName[256], excludeName[256];
    uint32_t mediaObjectId[32];      /* NULLID: a free slot */
} cDTB_FILTER;                       /* 820 */
#pragma pack(pop)
_Static_assert(sizeof(cDTB_FILTER) == 820, "cDTB_FILTER is 820 bytes");
const cDTB_FILTER *tw_filter_of(Ctx *x);   /* the filter a context shows through, or NULL */
int tw_filter_ranges(const cDTB_FILTER *f, Obj *o);   /* o is within the filter's ranges */
void tw_filter_save(Ctx *x);         /* a job context's own filter becomes the job's saved filter */

/* backup instances (instances.c): what each backup wrote of an object, to which media, when */
void tw_inst_add(Obj *o, uint32_t media, uint32_t job, uint32_t when, uint32_t size);
uint32_t tw_inst_count(uint32_t obj, uint32_t *first);   /* how many; first: the latest's id or NULLID */
int tw_inst_on_media(uint32_t obj, uint32_t media);
/* settings.c: device, media and storage settings */
void tw_seed_setting(char *s);        /* a seed.txt "setting" record, after its kind */

/* net.c: network diagnostics (ping, communication test, connections, diagnostics) */
void tw_seed_host(char *s);           /* a seed.txt "host" record, after its kind */
/* devices and loaders (device.c) */
#define E_NO_MEDIA        1801       /* the drive or slot holds no media */
#define E_ELEMENT_FULL    1802       /* the slot or drive already holds a media */
#define E_NOT_LOADER      1803
#define E_NO_MAGAZINE     1804
#define E_NOT_DEVICE      1805
#define PID_LOADER_STATUS 0x11000036u
void tw_dev_element(uint32_t dev, uint32_t elem, uint32_t media, int inMag);
uint32_t tw_ldr_get_status(Obj *o, void *property, uint32_t size);
uint32_t tw_ldr_put_status(Obj *o, const void *property, uint32_t size);

#pragma GCC visibility pop
#endif
