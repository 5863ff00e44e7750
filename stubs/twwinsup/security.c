/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Security: users and groups, their rights (trustee sets), passwords, the
   group, member and equivalence sets, logon control; and the date texts of logon control (their
   parsing is wizard.c's SvcParseDateTimeString).

   Rights: each object has a trustee set (cPID_TRUSTEE: trustee id, rights). A user's or group's
   own entry in its own set is its rights; a user's rights are its own, those of its groups and
   those of the users it is equivalent to, worked out when it logs in. On one object the user
   also has the rights the object's set gives it, its groups and its equivalences. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define E_BAD_PASSWORD    250
#define E_ACCOUNT_DISABLED 251
#define E_PASSWORD_SHORT  252

#define SS_SUPERVISOR 0x40u
#define SS_DEFAULT_USER  0x3Fu       /* cSS_DEFAULT_USER_RIGHTS */
#define SS_DEFAULT_GROUP 0x3Eu       /* cSS_DEFAULT_GROUP_RIGHTS */

#pragma pack(push, 1)
typedef struct {                     /* cDTB_PRPLOGONCONTROL, 648 */
    uint32_t accountDisabled, accountHasExpirationDate, allowUserToChangePassword, requirePassword;
    uint32_t limitGraceLogins, graceLoginsAllowed, forcePeriodicPasswordChange, requireUniquePasswords;
    uint32_t numberOfConcurrentConnections, minimumPasswordLength, daysBetweenPasswordChange;
    uint32_t accountExpirationDate, passwordExpirationDate, limitToNodeObjectId[16], remainingGraceLogins;
    char password[48], oldPassword[480];
} LogonControl;
#pragma pack(pop)

static int is_set(uint32_t pid)
{
    return pid == PID_TRUSTEE || pid == PID_RIGHTS || pid == PID_GROUPS || pid == PID_MEMBERS || pid == PID_EQUIV
        || pid == PID_MEMBERS_OF;
}

static void empty_set(SetProp *s)
{
    memset(s->objectId, 0xFF, sizeof s->objectId);
    memset(s->otherInfo, 0, sizeof s->otherInfo);
}

/* what an object has before anything is put: empty sets, except that a user or group is a
   trustee of itself; logon control with the server's defaults */
void tw_sec_default(Obj *o, uint32_t pid, uint32_t size, void *property)
{
    if (is_set(pid)) {
        SetProp s;
        User *u = tw_user(o->id);
        empty_set(&s);
        if (pid == PID_TRUSTEE && (o->cls == OC_USER || o->cls == OC_GROUP)) {
            s.objectId[0] = o->id;
            s.otherInfo[0] = u ? u->rights : o->cls == OC_USER ? SS_DEFAULT_USER : SS_DEFAULT_GROUP;
        }
        memcpy(property, &s, size < sizeof s ? size : sizeof s);
    } else if (pid == PID_LOGIN_CONTROL && o->cls == OC_USER) {
        LogonControl l = { 0 };
        uint32_t now = (uint32_t)time(NULL);
        l.allowUserToChangePassword = l.requirePassword = 1;
        l.graceLoginsAllowed = l.remainingGraceLogins = 6;
        l.numberOfConcurrentConnections = 4;
        l.minimumPasswordLength = 5;
        l.daysBetweenPasswordChange = 40;
        l.accountExpirationDate = now + 365 * 86400u;
        l.passwordExpirationDate = now + 40 * 86400u;
        memset(l.limitToNodeObjectId, 0xFF, sizeof l.limitToNodeObjectId);
        memcpy(property, &l, size < sizeof l ? size : sizeof l);
    }
}

static void put_set(Obj *o, uint32_t pid, const SetProp *s);

/* a set read here is kept from then on, so that a user's own rights stay what its user line
   gave it once its rights of a login replace them */
static void get_set(Obj *o, uint32_t pid, SetProp *s)
{
    Prop *p = tw_prop(o->id, pid);
    memset(s, 0, sizeof *s);
    if (p)
        memcpy(s, p->data, p->size < sizeof *s ? p->size : sizeof *s);
    else {
        tw_sec_default(o, pid, sizeof *s, s);
        put_set(o, pid, s);
    }
}

static void put_set(Obj *o, uint32_t pid, const SetProp *s)
{
    Prop *p = tw_prop(o->id, pid);
    if (!p) {
        p = ADD(g_prop);
        p->obj = o->id;
        p->pid = pid;
    }
    p->data = realloc(p->data, sizeof *s);
    memcpy(p->data, s, sizeof *s);
    p->size = sizeof *s;
}

static int slot_of(const SetProp *s, uint32_t id)
{
    for (int i = 0; i < SET_SLOTS; i++)
        if (s->objectId[i] == id)
            return i;
    return -1;
}

/* id enters or leaves obj's set pid (a full set keeps it out) */
static void set_member(Obj *o, uint32_t pid, uint32_t id, int in)
{
    SetProp s;
    int i;
    get_set(o, pid, &s);
    i = slot_of(&s, id);
    if (in && i < 0 && (i = slot_of(&s, NULLID)) >= 0) {
        s.objectId[i] = id;
        s.otherInfo[i] = 0;
    } else if (!in && i >= 0) {
        s.objectId[i] = NULLID;
        s.otherInfo[i] = 0;
    } else
        return;
    put_set(o, pid, &s);
}

/* a group's members and a user's groups are two sides of one membership: what is put on one
   side is written to the other */
void tw_sec_put(Obj *o, uint32_t pid)
{
    SetProp s;
    uint32_t other = pid == PID_MEMBERS ? PID_GROUPS : PID_MEMBERS;
    if (pid != PID_MEMBERS && pid != PID_GROUPS)
        return;
    get_set(o, pid, &s);
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].cls == OC_USER || g_obj[i].cls == OC_GROUP)
            set_member(&g_obj[i], other, o->id, slot_of(&s, g_obj[i].id) >= 0 && g_obj[i].id != o->id);
}

/* the rights that obj's trustee set gives to who, its groups and its equivalences */
static uint32_t granted(Obj *obj, uint32_t who)
{
    SetProp t, g, e;
    Obj *w = tw_obj(who);
    uint32_t r = 0;
    int i;
    if (!w)
        return 0;
    get_set(obj, PID_TRUSTEE, &t);
    get_set(w, PID_GROUPS, &g);
    get_set(w, PID_EQUIV, &e);
    for (i = 0; i < SET_SLOTS; i++)
        if (t.objectId[i] != NULLID
            && (t.objectId[i] == who || slot_of(&g, t.objectId[i]) >= 0 || slot_of(&e, t.objectId[i]) >= 0))
            r |= t.otherInfo[i];
    return r;
}

/* own rights of who and of each of its groups and equivalences */
static uint32_t own_rights(Obj *w)
{
    SetProp t, g, e;
    uint32_t r;
    int i;
    get_set(w, PID_TRUSTEE, &t);
    r = (i = slot_of(&t, w->id)) >= 0 ? t.otherInfo[i] : 0;
    get_set(w, PID_GROUPS, &g);
    get_set(w, PID_EQUIV, &e);
    for (int k = 0; k < SET_SLOTS; k++) {
        uint32_t ids[2] = { g.objectId[k], e.objectId[k] };
        for (int j = 0; j < 2; j++) {
            Obj *x = ids[j] == NULLID ? NULL : tw_obj(ids[j]);
            if (x) {
                get_set(x, PID_TRUSTEE, &t);
                if ((i = slot_of(&t, x->id)) >= 0)
                    r |= t.otherInfo[i];
            }
        }
    }
    return r;
}

static void logon_control(Obj *o, LogonControl *l)
{
    Prop *p = tw_prop(o->id, PID_LOGIN_CONTROL);
    memset(l, 0, sizeof *l);
    if (p)
        memcpy(l, p->data, p->size < sizeof *l ? p->size : sizeof *l);
    else
        tw_sec_default(o, PID_LOGIN_CONTROL, sizeof *l, l);
}

/* a disabled account is refused; otherwise the user's rights are set for this login */
uint32_t tw_sec_login(uint32_t user)
{
    Obj *o = tw_obj(user);
    User *u = tw_user(user);
    LogonControl l;
    if (!o || !u)
        return E_LOGIN_FAILED;
    logon_control(o, &l);
    if (l.accountDisabled)
        return E_ACCOUNT_DISABLED;
    u->rights = own_rights(o);
    return E_OK;
}

/* an object removed from the store leaves every set, and its password goes */
void tw_sec_gone(uint32_t id)
{
    User *u = tw_user(id);
    if (u)
        u->obj = NULLID;
    for (int i = 0; i < n_g_prop; i++)
        if (is_set(g_prop[i].pid) && g_prop[i].size >= sizeof(SetProp)) {
            SetProp *s = (SetProp *)g_prop[i].data;
            for (int k = 0; k < SET_SLOTS; k++)
                if (s->objectId[k] == id) {
                    s->objectId[k] = NULLID;
                    s->otherInfo[k] = 0;
                }
        }
}

/* seed.txt "set" record: fills a set property */
void tw_sec_seed(char *spec)
{
    SetProp s;
    Obj *o;
    char *p;
    uint32_t id = (uint32_t)strtoul(spec, &p, 10), pid = (uint32_t)strtoul(p, &p, 16);
    if (!(o = tw_obj(id)))
        return;
    empty_set(&s);
    for (int i = 0; i < SET_SLOTS; i++) {
        char *e;
        s.objectId[i] = (uint32_t)strtoul(p, &e, 10);
        if (e == p) {
            s.objectId[i] = NULLID;
            break;
        }
        p = e;
        if (*p == ':')
            s.otherInfo[i] = (uint32_t)strtoul(p + 1, &p, 16);
    }
    put_set(o, pid, &s);
}

/* the logged-in user's rights on the object: its rights of this login and what the object's
   trustee set gives it */
uint32_t DtbGetEffectiveRights(uint32_t hContext, uint32_t objectId, uint32_t *rights)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    Obj *o = tw_obj(objectId);
    User *u;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!o)
        return E_INVALID_OBJECT;
    u = tw_user(tw_conn(x->conn)->user);
    *rights = (u ? u->rights : 0) | granted(o, tw_conn(x->conn)->user);
    return E_OK;
}

/* the password of the user (or other object) of that name: the old one must match unless the
   logged-in user supervises it; the new one must be as long as its logon control asks */
uint32_t DtbChangePassword(uint32_t hContext, const char *userName, const char *oldPassword,
                           const char *newPassword)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    Obj *o = NULL;
    User *u, *me;
    LogonControl l;
    if (!x)
        return E_INVALID_CONTEXT;
    for (int pass = 0; pass < 2 && !o && userName; pass++)  /* a user first, then any object */
        for (int i = 0; i < n_g_obj && !o; i++)
            if (!strcasecmp(g_obj[i].name, userName) && (pass || g_obj[i].cls == OC_USER))
                o = &g_obj[i];
    if (!o)
        return E_INVALID_OBJECT;
    me = tw_user(tw_conn(x->conn)->user);
    u = tw_user(o->id);
    if (!(((me ? me->rights : 0) | granted(o, tw_conn(x->conn)->user)) & SS_SUPERVISOR)
        && strcmp(u ? u->password : "", oldPassword ? oldPassword : ""))
        return E_BAD_PASSWORD;
    logon_control(o, &l);
    if (o->cls == OC_USER && l.requirePassword && strlen(newPassword ? newPassword : "") < l.minimumPasswordLength)
        return E_PASSWORD_SHORT;
    if (!u) {                        /* a new user's first password: its rights go with it */
        uint32_t r = own_rights(o);
        u = ADD(g_user);
        u->obj = o->id;
        u->rights = r;
    }
    tw_copy(u->password, newPassword, sizeof u->password);
    return E_OK;
}

/* date texts: %y year, %m month, %d day, %H hour, %M minute, %S second (local time) */
uint32_t SvcFormatDateTimeString(uint32_t timeValue, const char *fmt, char *string)
{
    time_t t = timeValue;
    struct tm tm;
    char *w = string;
    localtime_r(&t, &tm);
    for (; fmt && *fmt; fmt++) {
        int v = -1;
        if (*fmt == '%' && fmt[1])
            switch (*++fmt) {
            case 'y': v = tm.tm_year + 1900; break;
            case 'm': v = tm.tm_mon + 1; break;
            case 'd': v = tm.tm_mday; break;
            case 'H': v = tm.tm_hour; break;
            case 'M': v = tm.tm_min; break;
            case 'S': v = tm.tm_sec; break;
            default: *w++ = *fmt; break;
            }
        else
            *w++ = *fmt;
        if (v >= 0)
            w += sprintf(w, "%d", v);
    }
    *w = 0;
    return E_OK;
}
