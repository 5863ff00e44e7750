/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Database calls: login, views (contexts), walking the object tree,
   context menus, classes, properties and the job queue. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

typedef uint32_t (*QueueCb)(uint32_t hContext, uint32_t queuedObjectId, uint32_t ownerObjectId, uint32_t runTime,
                            uint32_t scheduleType, uint32_t status, uint32_t percentComplete,
                            uint32_t percentFailed, uint32_t other);

static uint32_t user_of(Ctx *x)
{
    return tw_conn(x->conn)->user;
}

static uint32_t rights_of(Ctx *x)
{
    User *u = tw_user(user_of(x));
    return u ? u->rights : 0;
}

/* the object an id names in a view: the cOBJID_* ids stand for the view's own containers */
static Obj *resolve(Ctx *x, uint32_t id)
{
    switch (id) {
    case OBJID_ROOT:
        if (x->viewType >= VT_SELECT_BACKUP && x->viewType <= VT_SELECT_DEVICE)
            return tw_obj(g_view[x->viewType].home);   /* a selection view is rooted at its home */
        /* fall through */
    case OBJID_DATABASE:
        for (int i = 0; i < n_g_obj; i++)
            if (g_obj[i].parent == NULLID)
                return &g_obj[i];
        return NULL;
    case OBJID_HOME:
    case OBJID_LOGGED_HOME:
        return tw_obj(g_view[x->viewType].home);
    case OBJID_SECURITY:
        return tw_first(OC_SECURITY_CONTAINER);
    case OBJID_NETWORK:
        return tw_first(OC_NETWORK_CONTAINER);
    case OBJID_LOGGED_USER:
        return tw_obj(user_of(x));
    }
    return tw_obj(id);
}

static int visible(Ctx *x, Obj *o)
{
    View *v = &g_view[x->viewType];
    if (o->temp)
        return 0;
    for (int i = 0; i < v->nhide; i++)
        if (o->cls == v->hide[i])
            return 0;
    return !tw_sel_hidden(x, o) && tw_query_shows(x, o);
}

/* the first child of parent that the view shows, after sibling "after" (NULL: from the start) */
static Obj *child_after(Ctx *x, uint32_t parent, Obj *after)
{
    for (int i = after ? (int)(after - g_obj) + 1 : 0; i < n_g_obj; i++)
        if (g_obj[i].parent == parent && visible(x, &g_obj[i]))
            return &g_obj[i];
    return NULL;
}

static uint32_t fill(Ctx *x, Obj *o, cDTB_OBJECT *out)
{
    Obj *n = o->parent == NULLID ? NULL : child_after(x, o->parent, o), *c = child_after(x, o->id, NULL);
    memset(out, 0, sizeof *out);
    out->objectId = o->id;
    out->nextObjectId = n ? n->id : NULLID;
    out->prevObjectId = NULLID;
    for (int i = (int)(o - g_obj) - 1; i >= 0 && o->parent != NULLID; i--)
        if (g_obj[i].parent == o->parent && visible(x, &g_obj[i])) {
            out->prevObjectId = g_obj[i].id;
            break;
        }
    out->childObjectId = c ? c->id : NULLID;
    out->parentObjectId = o->parent;
    out->instanceCount = tw_inst_count(o->id, &out->firstInstanceId);
    out->classId = (int32_t)o->cls;
    out->flags = o->flags | tw_sel_flags(x, o);
    out->attributes = o->attrib;
    out->accessTime = o->atime;
    out->modifyTime = o->mtime;
    out->createTime = o->ctime;
    out->backupTime = o->btime;
    out->dataSize = o->size;
    tw_copy(out->name, o->name, sizeof out->name);
    return E_OK;
}

/* common start of the object calls: a valid view and the object the id names */
#define VIEW_OBJ(h, id)                       \
    LOCKED;                                   \
    Ctx *x = tw_ctx(h);                       \
    Obj *o;                                   \
    if (!x)                                   \
        return E_INVALID_CONTEXT;             \
    if (!(o = resolve(x, id)))                \
        return E_INVALID_OBJECT

uint32_t DtbLogin(uint32_t hConn, const char *userName, const char *password, uint32_t *pLicenseFlags,
                  uint32_t *pExpireDateTime)
{
    LOCKED;
    Conn *c = tw_conn(hConn);
    if (!c)
        return E_INVALID_CONN;
    for (int i = 0; i < n_g_user; i++) {
        Obj *o = tw_obj(g_user[i].obj);
        if (o && o->cls == OC_USER && userName && !strcasecmp(o->name, userName)
            && !strcmp(g_user[i].password, password ? password : "")) {
            uint32_t rc = tw_sec_login(o->id);
            if (rc)
                return rc;
            c->user = o->id;
            tw_trace("User %s logged in.", o->name);
            *pLicenseFlags = LF_EVAL; /* always an evaluation licence */
            *pExpireDateTime = tw_licence_expiry();
            return E_OK;
        }
    }
    tw_trace("Login refused for user %s.", userName ? userName : "");
    return E_LOGIN_FAILED;
}

uint32_t DtbLogout(uint32_t hConn)
{
    LOCKED;
    Conn *c = tw_conn(hConn);
    if (!c)
        return E_INVALID_CONN;
    tw_drop_views(hConn);
    if (tw_obj(c->user))
        tw_trace("User %s logged out.", tw_obj(c->user)->name);
    c->user = 0;
    return E_OK;
}

uint32_t DtbAllocateContext(uint32_t hConn, int32_t viewType, uint32_t options, uint32_t *phContext)
{
    LOCKED;
    Conn *c = tw_conn(hConn);
    int i;
    (void)options;
    if (!c || !c->user)
        return E_INVALID_CONN;
    if (viewType <= 0 || viewType >= VT_MAX || !g_view[viewType].home)
        return E_INVALID_VIEW;
    for (i = 0; i < n_g_ctx && g_ctx[i].used; i++)
        ;
    if (i == n_g_ctx)
        ADD(g_ctx);
    free(g_ctx[i].sel);              /* a slot an open job left */
    free(g_ctx[i].query);
    memset(&g_ctx[i], 0, sizeof g_ctx[i]);
    g_ctx[i].used = 1;
    g_ctx[i].conn = hConn;
    g_ctx[i].viewType = (uint32_t)viewType;
    *phContext = 0x1000u + (uint32_t)i;
    return E_OK;
}

uint32_t DtbReleaseContext(uint32_t hContext)
{
    LOCKED;
    int i = (int)hContext - 0x1000;
    if (i < 0 || i >= n_g_ctx || !g_ctx[i].used)
        return E_INVALID_CONTEXT;
    g_ctx[i].used = 0;
    return E_OK;
}

uint32_t DtbGetViewType(uint32_t hContext, int32_t *viewType)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    if (!x)
        return E_INVALID_CONTEXT;
    *viewType = (int32_t)x->viewType;
    return E_OK;
}

uint32_t DtbGetObject(uint32_t hContext, uint32_t objectId, uint32_t options, cDTB_OBJECT *object)
{
    VIEW_OBJ(hContext, objectId);
    (void)options;
    return fill(x, o, object);
}

uint32_t DtbGetChildObject(uint32_t hContext, uint32_t objectId, uint32_t options, cDTB_OBJECT *object)
{
    VIEW_OBJ(hContext, objectId);
    (void)options;
    return (o = child_after(x, o->id, NULL)) ? fill(x, o, object) : E_END;
}

uint32_t DtbGetNextObject(uint32_t hContext, uint32_t objectId, uint32_t options, cDTB_OBJECT *object)
{
    VIEW_OBJ(hContext, objectId);
    (void)options;
    return o->parent != NULLID && (o = child_after(x, o->parent, o)) ? fill(x, o, object) : E_END;
}

uint32_t DtbGetParentObject(uint32_t hContext, uint32_t objectId, uint32_t options, cDTB_OBJECT *object)
{
    VIEW_OBJ(hContext, objectId);
    (void)options;
    return o->parent != NULLID && (o = tw_obj(o->parent)) ? fill(x, o, object) : E_END;
}

/* names from below the tree root (or from the nearest ancestor of class rootClassId) down to
   the object, joined by '\'; the root alone gives its own name */
uint32_t DtbGetDisplayPath(uint32_t hContext, uint32_t objectId, uint32_t rootClassId, uint32_t options,
                           char *path)
{
    char buf[1024] = "", tmp[1300];
    VIEW_OBJ(hContext, objectId);
    (void)options;
    for (; o && !(o->parent == NULLID && buf[0] && o->cls != rootClassId); o = tw_obj(o->parent)) {
        snprintf(tmp, sizeof tmp, "%s%s%s", o->name, buf[0] ? "\\" : "", buf);
        tw_copy(buf, tmp, sizeof buf);
        if (o->cls == rootClassId)
            break;
    }
    tw_copy(path, buf, 256);
    return E_OK;
}

/* job kind of a job folder: from the backup, restore or verify view whose home it lies in */
static uint32_t job_kind(Obj *o)
{
    static const uint32_t kind[][2] = { { VT_JOB_BACKUP, OC_JOB_BACKUP }, { VT_JOB_RESTORE, OC_JOB_RESTORE },
                                        { VT_JOB_VERIFY, OC_JOB_VERIFY } };
    for (; o; o = tw_obj(o->parent))
        for (int k = 0; k < 3; k++)
            if (o->id == g_view[kind[k][0]].home)
                return kind[k][1];
    return 0;
}

static int new_classes(Obj *o, uint32_t *ids)
{
    int n = 0;
    switch (o->cls) {
    case OC_JOB_CONTAINER:
        if ((ids[n] = job_kind(o)))
            n++;
        ids[n++] = OC_JOB_CONTAINER;
        break;
    case OC_MEDIA_CONTAINER:
        ids[n++] = OC_MEDIA_CONTAINER;
        ids[n++] = OC_MEDIA;
        break;
    case OC_SECURITY_CONTAINER:
        ids[n++] = OC_USER;
        ids[n++] = OC_GROUP;
        break;
    }
    return n;
}

/* menu items (cCM_*) by class, the object's system flag, its job state and the user's rights */
uint32_t DtbGetContextInfo(uint32_t hContext, uint32_t objectId, tagCONTEXTINFO *info)
{
    static const uint8_t device[] = { 17, 19, 20, 21, 22, 24, 25, 26, 27, 28 };
    static const uint8_t loader[] = { 18, 23, 24, 25, 31, 32, 33, 34, 35, 36 };
    uint32_t r;
    int edit, del;
    VIEW_OBJ(hContext, objectId);
    tw_jobs_tick();
    r = rights_of(x);
    edit = !(o->flags & EF_SYSTEM) && (r & SS_MODIFY);
    del = !(o->flags & EF_SYSTEM) && (r & SS_DELETE);
    memset(info, 0, sizeof *info);
#define B(i) (info->menuBits[i] = 1)
    B(6);                                                    /* properties */
    if (new_classes(o, info->newClassIds) && (r & SS_CREATE))
        B(5);                                                /* insert */
    switch (o->cls) {
    case OC_JOB_BACKUP:
    case OC_JOB_RESTORE:
    case OC_JOB_VERIFY:
        if (r & SS_CREATE)
            B(1);                                            /* copy */
        if (o->status) {
            B(7), B(16);                                     /* stop, status */
            B(o->status == 34 ? 15 : 13);                    /* continue a paused job, else pause */
        } else
            B(14);                                           /* run */
        /* fall through */
    case OC_JOB_CONTAINER:
    case OC_MEDIA_CONTAINER:
    case OC_MEDIA:
        if (edit)
            B(4);                                            /* move */
        /* fall through */
    case OC_GROUP:
    case OC_USER:
        if (edit)
            B(3);                                            /* rename */
        if (del)
            B(2);                                            /* delete */
        if (o->cls == OC_USER && ((r & 0x40) || o->id == user_of(x)))
            B(11);                                           /* password: own, or as supervisor */
        break;
    case OC_DRIVER_DEVICE:
        for (size_t i = 0; i < sizeof device; i++)
            B(device[i]);
        break;
    case OC_DRIVER_AUTOLOADER:
        for (size_t i = 0; i < sizeof loader; i++)
            B(loader[i]);
        break;
    }
    return E_OK;
}

uint32_t DtbGetClassInfo(uint32_t hContext, uint32_t classId, _tagDBCLASSINFO *info)
{
    LOCKED;
    Cls *c = tw_cls(classId);
    (void)hContext;
    if (!c)
        return E_INVALID_CLASS;
    info->classId = classId;
    tw_copy(info->className, c->name, sizeof info->className);
    return E_OK;
}

/* cPID_GENERIC is made from the object; other properties are the bytes last put (zeros if none) */
uint32_t DtbGetProperty(uint32_t hContext, uint32_t objectId, uint32_t propertyId, uint32_t size, void *property)
{
    Prop *p;
    VIEW_OBJ(hContext, objectId);
    if (propertyId == PID_LOGS)
        tw_jobs_tick();              /* a run ended by now has written its log */
    propertyId = JOB_OPTIONS_PID(propertyId);
    memset(property, 0, size);
    if (propertyId == PID_GENERIC) {
        cDTB_PRPGENERIC g = { 0 };
        Cls *c = tw_cls(o->cls);
        g.classId = (int32_t)o->cls;
        g.effectiveRights = rights_of(x);
        g.attributes = o->attrib;
        g.flags = o->flags;
        g.backupTime = o->btime;
        g.createTime = o->ctime;
        g.modifyTime = o->mtime;
        g.accessTime = o->atime;
        g.dataSize = o->size;
        tw_copy(g.className, c ? c->name : "", sizeof g.className);
        tw_copy(g.name, o->name, sizeof g.name);
        memcpy(property, &g, size < sizeof g ? size : sizeof g);
    } else if (propertyId == PID_LOADER_STATUS)
        return tw_ldr_get_status(o, property, size);
    else if ((p = tw_prop(o->id, propertyId)))
        memcpy(property, p->data, p->size < size ? p->size : size);
    else if (propertyId == PID_BKP_JOB_OPTIONS) {
        cDTB_PRPJOBOPTIONS j;
        tw_job_options(o, &j);
        memcpy(property, &j, size < sizeof j ? size : sizeof j);
    } else
        tw_sec_default(o, propertyId, size, property);
    return E_OK;
}

/* a child of parent already has this name */
static int name_used(uint32_t parent, const char *name)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].parent == parent && !strcasecmp(g_obj[i].name, name))
            return 1;
    return 0;
}

/* cPID_GENERIC sets the name (unique in its folder) and attributes; other properties are kept as
   bytes. Putting a property saves an added object. */
uint32_t DtbPutProperty(uint32_t hContext, uint32_t objectId, uint32_t propertyId, uint32_t size,
                        const void *property)
{
    Prop *p;
    VIEW_OBJ(hContext, objectId);
    propertyId = JOB_OPTIONS_PID(propertyId);
    if (propertyId == PID_GENERIC) {
        const cDTB_PRPGENERIC *g = property;
        if (size < sizeof *g)
            return E_INVALID_COMMAND;
        if (strcasecmp(o->name, g->name) && name_used(o->parent, g->name))
            return E_DUPLICATE;
        tw_copy(o->name, g->name, sizeof o->name);
        o->attrib = g->attributes;
        o->mtime = (uint32_t)time(NULL);
        o->temp = 0;
        return E_OK;
    }
    o->temp = 0;
    if (propertyId == PID_LOADER_STATUS)
        return tw_ldr_put_status(o, property, size);
    if (!(p = tw_prop(o->id, propertyId))) {
        p = ADD(g_prop);
        p->obj = o->id;
        p->pid = propertyId;
    }
    p->data = realloc(p->data, size ? size : 1);
    memcpy(p->data, property, size);
    p->size = size;
    tw_schedule_put(x, o, propertyId, property, size);
    tw_sec_put(o, propertyId);
    if (propertyId == PID_LOGS)
        tw_logs_kept(o->id);         /* the logs of the slots emptied are deleted */
    return E_OK;
}

uint32_t DtbIsAlertPending(uint32_t hConn)
{
    LOCKED;
    return tw_conn(hConn) ? n_g_alert > 0 : E_INVALID_CONN;     /* 1: an alert waits for an answer */
}

/* wizard tiles offered for a server (seed.txt "server" line) */
uint32_t DtbGetWizardMask(const char *zoneName, uint32_t *mask)
{
    LOCKED;
    uint32_t rc = tw_init();
    if (rc)
        return rc;
    for (int i = 0; i < n_g_srv; i++)
        if (zoneName && !strcasecmp(g_srv[i].name, zoneName)) {
            *mask = g_srv[i].wizardMask;
            return E_OK;
        }
    return E_SERVER_NOT_FOUND;
}

/* each queued job, in store order; a non-zero callback result ends the walk and is returned */
uint32_t DtbEnumQueuedObjects(uint32_t hQueueView, QueueCb cb)
{
    uint32_t (*q)[7] = NULL, rc = 0;
    int n = 0;
    {
        LOCKED;
        if (!tw_ctx(hQueueView))
            return E_INVALID_CONTEXT;
        tw_jobs_tick();
        q = malloc((n_g_obj + 1) * sizeof *q);
        for (int i = 0; i < n_g_obj; i++)
            if (g_obj[i].queued) {
                Obj *o = &g_obj[i];
                uint32_t row[7] = { o->id, o->owner, o->runTime, o->schedType, o->status, o->pctDone, o->pctFail };
                memcpy(q[n++], row, sizeof row);
            }
    }
    for (int i = 0; i < n && !rc; i++)
        rc = cb(hQueueView, q[i][0], q[i][1], q[i][2], q[i][3], q[i][4], q[i][5], q[i][6], 0);
    free(q);
    return rc;
}

/* cJS_* job states; the text is malloc()ed because the caller's marshaller frees it */
uint32_t DtbGetJobStatusText(uint32_t jobStatus, char **message)
{
    static const char *text[] = {
        "Not running", "Starting", "Logging in", "Opening", "Reading job information",
        "Building backup list", "Building archive list", "Building media list", "Building device list",
        "Building stream list", "Building restore list", "Building verify list", "Building media name",
        "Collecting groups", "Sorting groups", "Merging groups", "Cleaning device", "Mounting media",
        "Formatting media", "Opening device", "Closing device", "Deleting backup at end of media",
        "Scanning devices", "Scanning streams", "Running", "Waiting for termination",
        "Waiting for next pass", "Closing all devices", "Building log", "Device busy",
        "Moving media from storage to device", "Moving media from device to storage", "Identifying media",
        "Searching media", "Paused", "Completed", "Terminated", "Stopping", "Disaster recovery",
    };
    char buf[32];
    if (jobStatus >= sizeof text / sizeof text[0])
        snprintf(buf, sizeof buf, "Status %u", jobStatus);
    *message = strdup(jobStatus < sizeof text / sizeof text[0] ? text[jobStatus] : buf);
    return E_OK;
}

/* the pages of the object's class (seed.txt "pages" lines); bit 0 of a page's flags makes it
   read-only for a user without the modify right */
uint32_t DtbGetPropertyPages(uint32_t hContext, uint32_t objectId, uint32_t *pCount, uint32_t *pages,
                             uint32_t *flags)
{
    Cls *c;
    VIEW_OBJ(hContext, objectId);
    c = tw_cls(o->cls);
    *pCount = 0;
    for (int i = 0; c && i < c->npages; i++) {
        pages[i] = c->pages[i];
        flags[i] = rights_of(x) & SS_MODIFY ? 0 : 1;
        ++*pCount;
    }
    return E_OK;
}

/* one connection at a time may change an object, and only with the modify right */
uint32_t DtbLockObject(uint32_t hContext, uint32_t objectId)
{
    VIEW_OBJ(hContext, objectId);
    if (!(rights_of(x) & SS_MODIFY))
        return E_ACCESS_DENIED;
    if (o->lockConn && o->lockConn != x->conn)
        return E_OBJECT_LOCKED;
    o->lockConn = x->conn;
    return E_OK;
}

uint32_t DtbUnlockObject(uint32_t hContext, uint32_t objectId)
{
    VIEW_OBJ(hContext, objectId);
    if (o->lockConn == x->conn)
        o->lockConn = 0;
    return E_OK;
}

/* cSS_GEN_* rights as letters, '-' for a right not held: [SRWCDMA] */
uint32_t DtbGetRightsString(uint32_t rights, char *pRights)
{
    static const char letter[] = "SRWDMCA";    /* 0x40 down to 0x01 */
    char *p = pRights;
    *p++ = '[';
    for (int i = 0; i < 7; i++)
        *p++ = rights & (0x40u >> i) ? letter[i] : '-';
    *p++ = ']';
    *p = 0;
    return E_OK;
}

/* the cAT_* attributes set, by name, separated by ", " */
uint32_t DtbGetAttributeString(uint32_t attrib, char *pAttrib)
{
    static const struct { uint32_t bit; const char *name; } at[] = {
        { 0x01, "Read-only" }, { 0x02, "Hidden" }, { 0x04, "System" }, { 0x08, "Execute-only" },
        { 0x10, "Directory" }, { 0x20, "Archive" }, { 0x40, "Encrypted" }, { 0x80, "Shareable" },
        { 0x100, "Temporary" }, { 0x04000000, "Compressed" }, { 0x00400000, "Migrated" },
    };
    *pAttrib = 0;
    for (size_t i = 0; i < sizeof at / sizeof at[0]; i++)
        if (attrib & at[i].bit)
            strcat(strcat(pAttrib, *pAttrib ? ", " : ""), at[i].name);
    return E_OK;
}

/* a new object of the class under parent; it stays out of the views until a property of it is
   put, and a non-empty name must be unique in the folder */
uint32_t DtbAddSimpleObject(uint32_t hContext, uint32_t parentObjectId, uint32_t options, uint32_t classId,
                            const char *name, uint32_t *objectId)
{
    VIEW_OBJ(hContext, parentObjectId);
    (void)options;
    if (!tw_cls(classId))
        return E_INVALID_CLASS;
    if (!(rights_of(x) & SS_CREATE))
        return E_ACCESS_DENIED;
    if (name && *name && name_used(o->id, name))
        return E_DUPLICATE;
    o = tw_add_obj(0, tw_job_folder(o, classId), classId, 0, name);
    o->temp = 1;
    *objectId = o->id;
    return E_OK;
}

/* the object and everything below it, with their properties and hives */
static void remove_tree(uint32_t id)
{
    tw_sec_gone(id);
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].parent == id && g_obj[i].id != id) {
            remove_tree(g_obj[i].id);
            i = -1;                  /* the array was compacted */
        }
    for (int i = n_g_prop - 1; i >= 0; i--)
        if (g_prop[i].obj == id) {
            free(g_prop[i].data);
            g_prop[i] = g_prop[--n_g_prop];
        }
    for (int i = n_g_hive - 1; i >= 0; i--)
        if (g_hive[i].obj == id) {
            free(g_hive[i].text);
            g_hive[i] = g_hive[--n_g_hive];
        }
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].id == id) {
            memmove(&g_obj[i], &g_obj[i + 1], (n_g_obj - i - 1) * sizeof *g_obj);
            n_g_obj--;
            break;
        }
}

uint32_t DtbDeleteObject(uint32_t hContext, uint32_t objectId, uint32_t options)
{
    VIEW_OBJ(hContext, objectId);
    (void)options;
    if ((o->flags & EF_SYSTEM) || !(rights_of(x) & SS_DELETE))
        return E_ACCESS_DENIED;
    if (o->lockConn && o->lockConn != x->conn)
        return E_OBJECT_LOCKED;
    remove_tree(o->id);
    return E_OK;
}

/* the folder an object is moved or copied into: one that may hold its class, not the object
   itself nor one below it, with no child of the same name */
static uint32_t check_target(Ctx *x, Obj *o, uint32_t parentObjectId)
{
    uint32_t ids[32] = { 0 }, r = rights_of(x);
    int n;
    Obj *t = resolve(x, parentObjectId);
    if (!t)
        return E_INVALID_OBJECT;
    if (!(r & SS_CREATE))
        return E_ACCESS_DENIED;
    for (Obj *a = t; a; a = tw_obj(a->parent))
        if (a == o)
            return E_INVALID_COMMAND;
    n = new_classes(t, ids);
    while (n > 0 && ids[n - 1] != o->cls)
        n--;
    if (!n)
        return E_INVALID_CLASS;
    return name_used(t->id, o->name) ? E_DUPLICATE : E_OK;
}

uint32_t DtbMoveObject(uint32_t hContext, uint32_t parentObjectId, uint32_t objectId, uint32_t options)
{
    uint32_t rc;
    VIEW_OBJ(hContext, objectId);
    (void)options;
    if (o->flags & EF_SYSTEM)
        return E_ACCESS_DENIED;
    if ((rc = check_target(x, o, parentObjectId)))
        return rc;
    o->parent = resolve(x, parentObjectId)->id;
    return E_OK;
}

/* a copy of the object, its properties and hives and (for a folder) what it holds */
static Obj *copy_tree(Obj *o, uint32_t parent)
{
    Obj src = *o, *c = tw_add_obj(0, parent, src.cls, src.flags & ~EF_SYSTEM, src.name);
    uint32_t id = c->id;
    c->attrib = src.attrib;
    c->size = src.size;
    for (int i = 0, n = n_g_prop; i < n; i++)
        if (g_prop[i].obj == src.id) {
            Prop *p = ADD(g_prop);
            *p = g_prop[i];
            p->obj = id;
            p->data = malloc(p->size ? p->size : 1);
            memcpy(p->data, g_prop[i].data, p->size);
        }
    for (int i = 0, n = n_g_hive; i < n; i++)
        if (g_hive[i].obj == src.id) {
            Hive *h = ADD(g_hive);
            *h = g_hive[i];
            h->obj = id;
            h->text = strdup(g_hive[i].text);
        }
    for (int i = 0, n = n_g_obj; i < n; i++)
        if (g_obj[i].parent == src.id)
            copy_tree(&g_obj[i], id);
    return tw_obj(id);
}

uint32_t DtbCopyObject(uint32_t hContext, uint32_t parentObjectId, uint32_t objectId, uint32_t options,
                       uint32_t *newObjectId)
{
    uint32_t rc;
    VIEW_OBJ(hContext, objectId);
    (void)options;
    if ((rc = check_target(x, o, parentObjectId)))
        return rc;
    *newObjectId = copy_tree(o, resolve(x, parentObjectId)->id)->id;
    return E_OK;
}
