/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Process state: the lock, the data files beside the library (seed.txt,
   message tables), the object store, users, properties, hives, profile, connections, views. */
#include "twwinsup.h"
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

#define DEF(T, a) T *a; int n_##a
DEF(Obj, g_obj); DEF(Cls, g_cls); DEF(User, g_user); DEF(Prop, g_prop); DEF(Hive, g_hive);
DEF(ProfVal, g_prof); DEF(Server, g_srv); DEF(Conn, g_conn); DEF(Ctx, g_ctx);
View g_view[VT_MAX];
uint32_t g_start;
Tab g_msgs, g_errs;

static pthread_mutex_t g_mx = PTHREAD_RECURSIVE_MUTEX_INITIALIZER_NP;
static int g_loaded;

int tw_lock(void) { pthread_mutex_lock(&g_mx); return 0; }
void tw_unlockp(int *p) { (void)p; pthread_mutex_unlock(&g_mx); }

void *tw_grow(void *pa, int *n, size_t size)
{
    char **a = pa;
    *a = realloc(*a, (*n + 1) * size);
    memset(*a + *n * size, 0, size);
    return *a + (*n)++ * size;
}

void tw_copy(char *dst, const char *src, size_t n)
{
    snprintf(dst, n, "%s", src ? src : "");
}

/* data files live in the directory of this library */
void tw_path(const char *file, char *buf, size_t n)
{
    Dl_info di;
    const char *slash;
    if (dladdr((void *)tw_path, &di) && di.dli_fname && (slash = strrchr(di.dli_fname, '/')))
        snprintf(buf, n, "%.*s/%s", (int)(slash - di.dli_fname), di.dli_fname, file);
    else
        snprintf(buf, n, "%s", file);
}

/* in place: \n \t \\ */
static char *unescape(char *s)
{
    char *r = s, *w = s;
    for (; *r; r++) {
        if (*r == '\\' && (r[1] == 'n' || r[1] == 't' || r[1] == '\\')) {
            r++;
            *w++ = *r == 'n' ? '\n' : *r == 't' ? '\t' : '\\';
        } else
            *w++ = *r;
    }
    *w = 0;
    return s;
}

static int msgcmp(const void *a, const void *b)
{
    uint32_t x = ((const Msg *)a)->id, y = ((const Msg *)b)->id;
    return x < y ? -1 : x > y;
}

/* "<decimal id>\t<name>\t<text>" per line; '#' lines and blank lines skipped. Texts stay for
   the life of the process, so pointers handed out remain valid. */
uint32_t tw_load_tab(Tab *t, const char *file)
{
    char path[4096], line[8192], *name, *text;
    FILE *f;
    tw_path(file, path, sizeof path);
    if (!(f = fopen(path, "r")))
        return E_FILE_NOT_FOUND;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        if (!line[0] || line[0] == '#' || !(name = strchr(line, '\t')) || !(text = strchr(name + 1, '\t')))
            continue;
        if (t->n == t->cap)
            t->m = realloc(t->m, (t->cap = t->cap ? t->cap * 2 : 256) * sizeof(Msg));
        t->m[t->n].id = (uint32_t)strtoul(line, NULL, 10);
        t->m[t->n++].text = strdup(unescape(text + 1));
    }
    fclose(f);
    qsort(t->m, t->n, sizeof(Msg), msgcmp);
    return E_OK;
}

const char *tw_tab_get(Tab *t, uint32_t id)
{
    Msg key = { id, NULL }, *m = t->n ? bsearch(&key, t->m, t->n, sizeof(Msg), msgcmp) : NULL;
    return m ? m->text : NULL;
}

Obj *tw_obj(uint32_t id)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].id == id)
            return &g_obj[i];
    return NULL;
}

Cls *tw_cls(uint32_t cls)
{
    for (int i = 0; i < n_g_cls; i++)
        if (g_cls[i].cls == cls)
            return &g_cls[i];
    return NULL;
}

User *tw_user(uint32_t obj)
{
    for (int i = 0; i < n_g_user; i++)
        if (g_user[i].obj == obj)
            return &g_user[i];
    return NULL;
}

/* the first object of the class, in store order */
Obj *tw_first(uint32_t cls)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].cls == cls)
            return &g_obj[i];
    return NULL;
}

/* id lies somewhere below ancestor */
int tw_below(uint32_t id, uint32_t ancestor)
{
    for (Obj *o = tw_obj(id); o && o->parent != NULLID; o = tw_obj(o->parent))
        if (o->parent == ancestor)
            return 1;
    return 0;
}

Prop *tw_prop(uint32_t obj, uint32_t pid)
{
    for (int i = 0; i < n_g_prop; i++)
        if (g_prop[i].obj == obj && g_prop[i].pid == pid)
            return &g_prop[i];
    return NULL;
}

/* id 0: the next free id */
Obj *tw_add_obj(uint32_t id, uint32_t parent, uint32_t cls, uint32_t flags, const char *name)
{
    Obj *o;
    Cls *c = tw_cls(cls);
    if (!id)
        for (int i = 0; i < n_g_obj; i++)
            if (g_obj[i].id >= id && g_obj[i].id < OBJID_DATABASE)
                id = g_obj[i].id + 1;
    o = ADD(g_obj);
    o->id = id;
    o->parent = parent;
    o->cls = cls;
    o->flags = flags | (c && c->container ? EF_CONTAINER : 0);
    o->attrib = cls == OC_DIRECTORY ? 0x10 : 0;
    o->ctime = o->mtime = o->atime = (uint32_t)time(NULL);
    tw_copy(o->name, name, sizeof o->name);
    return o;
}

Conn *tw_conn(uint32_t h)
{
    int i = (int)h - 0x100;
    return i >= 0 && i < n_g_conn && g_conn[i].used ? &g_conn[i] : NULL;
}

void tw_drop_views(uint32_t hConn)
{
    for (int i = 0; i < n_g_ctx; i++)
        if (g_ctx[i].conn == hConn)
            g_ctx[i].used = 0;
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].lockConn == hConn)
            g_obj[i].lockConn = 0;
}

Ctx *tw_ctx(uint32_t h)
{
    int i = (int)h - 0x1000;
    Conn *c;
    if (i < 0 || i >= n_g_ctx || !g_ctx[i].used)
        return NULL;
    c = tw_conn(g_ctx[i].conn);
    return c && c->user ? &g_ctx[i] : NULL;
}

uint32_t tw_licence_expiry(void)
{
    return g_start + EVAL_DAYS * 86400u;
}

/* w[0..n-1]: n fields of s, the last one takes the rest of the line */
static void split(char *s, char **w, int n)
{
    for (int i = 0; i < n; i++) {
        s += strspn(s, " \t");
        w[i] = s;
        if (i < n - 1) {
            s += strcspn(s, " \t");
            if (*s)
                *s++ = 0;
        }
    }
}

/* seed.txt: see the comment at its top */
uint32_t tw_init(void)
{
    char path[4096], line[4096], *w[8], *p;
    FILE *f;
    if (g_loaded)
        return E_OK;
    tw_path("seed.txt", path, sizeof path);
    if (!(f = fopen(path, "r")))
        return E_FILE_NOT_FOUND;
    g_start = (uint32_t)time(NULL);
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        split(line, w, 2);
#define U(i) ((uint32_t)strtoul(w[i], NULL, 16))
#define D(i) ((uint32_t)strtoul(w[i], NULL, 10))
        if (!strcmp(w[0], "class")) {            /* class <class> <c|-> <name> */
            Cls *c = ADD(g_cls);
            split(w[1], w + 1, 3);
            c->cls = U(1);
            c->container = *w[2] == 'c';
            tw_copy(c->name, w[3], sizeof c->name);
        } else if (!strcmp(w[0], "pages")) {     /* pages <class> <property page id>... */
            Cls *c = tw_cls(U(1));
            p = w[1] + strcspn(w[1], " \t");
            for (char *e; c && c->npages < 16; p = e) {
                uint32_t pid = (uint32_t)strtoul(p, &e, 16);
                if (e == p)
                    break;
                c->pages[c->npages++] = pid;
            }
        } else if (!strcmp(w[0], "server")) {    /* server <name> <wizard mask> */
            Server *s = ADD(g_srv);
            split(w[1], w + 1, 2);
            tw_copy(s->name, w[1], sizeof s->name);
            s->wizardMask = U(2);
        } else if (!strcmp(w[0], "view")) {      /* view <type> <home> <hidden class>... */
            View *v;
            split(w[1], w + 1, 2);
            if (D(1) >= VT_MAX)
                continue;
            v = &g_view[D(1)];
            v->home = (uint32_t)strtoul(w[2], &p, 10);
            for (char *e; v->nhide < 8; p = e) {
                uint32_t c = (uint32_t)strtoul(p, &e, 16);
                if (e == p)
                    break;
                v->hide[v->nhide++] = c;
            }
        } else if (!strcmp(w[0], "obj")) {       /* obj <id> <parent> <class> <flags> <size> <days ago> <name> */
            Obj *o;
            split(w[1], w + 1, 7);
            o = tw_add_obj(D(1), *w[2] == '-' ? NULLID : D(2), U(3), U(4), w[7]);
            o->size = D(5);
            o->ctime = o->mtime = o->atime = g_start - D(6) * 86400u;
        } else if (!strcmp(w[0], "user")) {      /* user <object id> <rights> <password> */
            User *u = ADD(g_user);
            split(w[1], w + 1, 3);
            u->obj = D(1);
            u->rights = U(2);
            tw_copy(u->password, w[3], sizeof u->password);
        } else if (!strcmp(w[0], "queue")) {     /* queue <job id> <owner id> <runs in hours> <schedule type> */
            Obj *o;
            split(w[1], w + 1, 4);
            if ((o = tw_obj(D(1)))) {
                o->queued = 1;
                o->owner = D(2);
                o->runTime = g_start + D(3) * 3600u;
                o->schedType = D(4);
            }
        } else if (!strcmp(w[0], "profile")) {   /* profile <section> <key> <value> */
            ProfVal *v = ADD(g_prof);
            split(w[1], w + 1, 3);
            v->section = strdup(w[1]);
            v->key = strdup(w[2]);
            v->value = strdup(w[3]);
        } else if (!strcmp(w[0], "hive")) {      /* hive <object id> <hive id> <text> */
            Hive *h = ADD(g_hive);
            split(w[1], w + 1, 3);
            h->obj = D(1);
            h->hive = U(2);
            h->text = strdup(unescape(w[3]));
        } else if (!strcmp(w[0], "alert")) {     /* alert: see the alerts section of seed.txt */
            split(w[1], w + 1, 7);
            tw_raise_alert(D(4), U(5), D(1), *w[2] == '-' ? 0 : D(2), *w[3] == '-' ? 0 : D(3), w[7]);
            g_alert[n_g_alert - 1].a.alertTime = g_start - D(6) * 60u;
        } else if (!strcmp(w[0], "element")) {   /* element <device id> <element id> <media id or -> <m|-> */
            split(w[1], w + 1, 4);
            tw_dev_element(D(1), D(2), *w[3] == '-' ? 0 : D(3), *w[4] == 'm');
        } else if (!strcmp(w[0], "log")) {       /* log <job id> <slot> <hours ago> <text> */
            split(w[1], w + 1, 4);
            tw_log_add(D(1), (int)D(2), g_start - D(3) * 3600u, unescape(w[4]));
        } else if (!strcmp(w[0], "setting")) {   /* setting <object id> <kind> <fields> */
            tw_seed_setting(w[1]);
        } else if (!strcmp(w[0], "host")) {      /* host <machine id> <up|down> <round trip ms> <KB/s> */
            tw_seed_host(w[1]);
        } else if (!strcmp(w[0], "role") || !strcmp(w[0], "written")) {   /* wizard.c */
            tw_seed_wizard(w[0], w[1]);
        } else if (!strcmp(w[0], "set")) {       /* set <object id> <pid> <id>[:<other info>]... */
            tw_sec_seed(w[1]);
        } else if (!strcmp(w[0], "jobopt") || !strcmp(w[0], "select")) {
            tw_seed_jobsel(w[0], w[1]);
        } else if (!strcmp(w[0], "jobrate")) {   /* run.c */
            tw_run_seed(w[0], w[1]);
        }
    }
    fclose(f);
    g_loaded = 1;
    return E_OK;
}
