/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Network diagnostics: the hosts of the server's network tree (seed.txt
   "host" records: whether a machine answers, its round trip and its link speed), connections
   to them, the ping and transfer tests, the list of connections (the sessions the server holds
   and the test connections), the diagnostics of an object, and the stand-in's build number.
   No real network is touched: a test waits out the seeded round trip, moves its data from
   buffer to buffer in memory and measures both with its own clock. */
#include "twwinsup.h"
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define TW_BUILD 1                   /* the stand-in's own build number */
#define E_HOST_UNREACHABLE 261
#define OC_DRIVER_FIRST 0x300        /* driver classes: 0x300 .. 0x3FF */
#define PID_ADDRESS 0x01000000u
#define PACKET_KB 32                 /* one packet of the transfer test */
#define TRANSFER_PACKETS 1024        /* a transfer test moves 32 MB in each direction */
#define TRANSFER_TRIES 10            /* packets a transfer test sends to a machine that does not answer */
#define TIMEOUT_MS 500               /* the wait for an acknowledgement */

typedef uint32_t (*PingCb)(uint32_t packetNumber, uint32_t tripTime, uint32_t other);
typedef uint32_t (*TransferCb)(uint32_t packetNumber, uint32_t kbPerSec, uint32_t acksSent, uint32_t nacksSent,
                               uint32_t timeouts, uint32_t other);
typedef uint32_t (*ColumnsCb)(uint32_t flags, const char *column1, const char *column2, uint32_t other);

#pragma pack(push, 1)
typedef struct {
    char hostName[32], purpose[32];
    uint32_t referenceCount, srcConnection, dstConnection;
    XPTADDR dstAddress;
    uint32_t procState, connState, callNumber, validator, dbConnState, nextPacketId, sendNoTimeouts, sendDelay;
    uint32_t maxLogPacketSize, maxPhyPacketSize, watchdogCount, retries, timeout, duplicates, outOfSequence;
    uint32_t duplicateCalls, timeouts, sendNack, sendAck, sendInq, sendRquCount, sendSubPacket, sendErrors;
    uint32_t recvNack, recvAck, recvInq, recvRquCount, recvSubPacket;
} ConnInfo;                                                                                        /* 208 */
typedef struct { uint32_t xptType; XPTADDR address; uint8_t uniqueId[64]; } PrpAddress;
#pragma pack(pop)

typedef struct { uint32_t obj; int down; uint32_t rttMs, kbPerSec; } Host;
typedef struct {                     /* a connection to a host, for its tests */
    int used;
    uint32_t session, host, since, sent, received;
    char purpose[32];
} Link;

static Host *g_host;
static int n_g_host;
static Link *g_link;
static int n_g_link;

#define LINK_BASE 0x4000u

uint32_t SvcGetAddressString(const XPTADDR *address, char *pProtocol, char *pAddress);

/* seed.txt:  host <machine id> <up|down> <round trip ms> <KB per second> */
void tw_seed_host(char *s)
{
    char state[8] = "";
    Host h = { 0, 0, 1, 10000 };
    if (sscanf(s, "%u %7s %u %u", &h.obj, state, &h.rttMs, &h.kbPerSec) < 2)
        return;
    h.down = !strcmp(state, "down");
    *ADD(g_host) = h;
}

static Host *host_info(uint32_t obj)
{
    for (int i = 0; i < n_g_host; i++)
        if (g_host[i].obj == obj)
            return &g_host[i];
    return NULL;
}

static Obj *root(void)
{
    for (int i = 0; i < n_g_obj; i++)
        if (g_obj[i].parent == NULLID)
            return &g_obj[i];
    return NULL;
}

/* the object an id names: the tree root for the root ids, else the object itself */
static Obj *object(uint32_t id)
{
    return id == OBJID_ROOT || id == OBJID_DATABASE ? root() : tw_obj(id);
}

/* the machine an object lives on: itself or its nearest machine ancestor, else the server */
static Obj *host_of(Obj *o)
{
    for (Obj *a = o; a; a = a->parent == NULLID ? NULL : tw_obj(a->parent))
        if (a->cls == OC_DRIVER_MACHINE)
            return a;
    return root();
}

static Link *link_of(uint32_t h)
{
    int i = (int)(h - LINK_BASE);
    return h >= LINK_BASE && i < n_g_link && g_link[i].used && tw_conn(g_link[i].session) ? &g_link[i] : NULL;
}

static uint32_t now_ms(void)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    return (uint32_t)(t.tv_sec * 1000 + t.tv_nsec / 1000000);
}

uint32_t SvcGetBuildVersion(uint32_t *build)
{
    *build = TW_BUILD;
    return E_OK;
}

uint32_t DtbGetHostObjectId(uint32_t hContext, uint32_t objectId, uint32_t *hostObjectId)
{
    LOCKED;
    Obj *o;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(o = object(objectId)))
        return E_INVALID_OBJECT;
    *hostObjectId = host_of(o)->id;
    return E_OK;
}

/* a connection to the machine of the object (made here: whether the machine answers shows in
   the tests run on it) */
uint32_t DtbAllocateConnection(uint32_t hContext, uint32_t hostObjectId, const char *message, uint32_t options,
                               uint32_t *hConn)
{
    LOCKED;
    Ctx *x = tw_ctx(hContext);
    Obj *o;
    int i;
    (void)options;
    if (!x)
        return E_INVALID_CONTEXT;
    if (!(o = object(hostObjectId)))
        return E_INVALID_OBJECT;
    o = host_of(o);
    for (i = 0; i < n_g_link && g_link[i].used; i++)
        ;
    if (i == n_g_link)
        ADD(g_link);
    memset(&g_link[i], 0, sizeof g_link[i]);
    g_link[i].used = 1;
    g_link[i].session = x->conn;
    g_link[i].host = o->id;
    g_link[i].since = (uint32_t)time(NULL);
    tw_copy(g_link[i].purpose, message, sizeof g_link[i].purpose);
    *hConn = LINK_BASE + (uint32_t)i;
    return E_OK;
}

uint32_t DtbReleaseConnection(uint32_t hConn)
{
    LOCKED;
    Link *l = link_of(hConn);
    if (!l)
        return E_INVALID_CONN;
    l->used = 0;
    return E_OK;
}

/* the link's round trip, DOWN when its machine does not answer, or 0 when the link is gone */
#define DOWN 0xFFFFFFFFu
static uint32_t link_rtt(uint32_t hConn)
{
    LOCKED;
    Link *l = link_of(hConn);
    Host *h;
    if (!l)
        return 0;
    h = host_info(l->host);
    return !h ? 1 : h->down ? DOWN : h->rttMs ? h->rttMs : 1;
}

static void count(uint32_t hConn, uint32_t sent, uint32_t received)
{
    LOCKED;
    Link *l = link_of(hConn);
    if (l) {
        l->sent += sent;
        l->received += received;
    }
}

/* one packet a second, each answered after the host's round trip, until the callback says
   stop (or the connection is released). A machine that does not answer leaves every packet
   unanswered: after each one's second the callback still comes, with packet 0 and no round
   trip (no packet answered), so that the page can stop the test. */
uint32_t BasPingTest(uint32_t hConn, PingCb cb, uint32_t other)
{
    uint32_t rtt, start, packet = 0;
    if (!link_rtt(hConn))
        return E_INVALID_CONN;
    for (;;) {
        if (!(rtt = link_rtt(hConn)))
            return E_OK;
        if (rtt == DOWN) {
            count(hConn, 1, 0);
            usleep(1000000);
            if (cb(0, 0, other))
                return E_OK;
            continue;
        }
        start = now_ms();
        usleep(rtt * 1000);
        count(hConn, 1, 1);
        if (cb(++packet, now_ms() - start, other))
            return E_OK;
        usleep(1000000);
    }
}

/* transferType 0 sends, 1 receives, 2 does both: TRANSFER_PACKETS packets each way, copied in
   memory at the host's link speed; with dataChecking each copy is compared with its source and
   a difference is a negative acknowledgement. The callback sees every packet; non-zero stops. */
uint32_t BasTransferTest(uint32_t hConn, uint32_t dataChecking, uint32_t transferType, TransferCb cb,
                         uint32_t other, uint32_t unused)
{
    static const int ways[] = { 1, 1, 2 };
    unsigned char *src, *dst;
    uint32_t kbps, start, acks = 0, nacks = 0, packets, kb = 0;
    (void)unused;
    {
        LOCKED;
        Link *l = link_of(hConn);
        Host *h;
        if (!l)
            return E_INVALID_CONN;
        if (transferType > 2)
            return E_INVALID_COMMAND;
        h = host_info(l->host);
        kbps = h && h->kbPerSec ? h->kbPerSec : 10000;
    }
    if (link_rtt(hConn) == DOWN) {
        /* no packet is acknowledged: each times out after TIMEOUT_MS; the test gives up after
           TRANSFER_TRIES of them */
        for (uint32_t p = 1; p <= TRANSFER_TRIES; p++) {
            usleep(TIMEOUT_MS * 1000);
            count(hConn, 1, 0);
            if (cb(p, 0, 0, 0, p, other))
                return E_OK;
        }
        return E_HOST_UNREACHABLE;
    }
    packets = TRANSFER_PACKETS * ways[transferType];
    src = malloc(PACKET_KB * 1024);
    dst = malloc(PACKET_KB * 1024);
    start = now_ms();
    for (uint32_t p = 1; p <= packets; p++) {
        uint32_t elapsed;
        for (int i = 0; i < PACKET_KB * 1024; i++)
            src[i] = (unsigned char)(p + i);
        memcpy(dst, src, PACKET_KB * 1024);
        if (dataChecking && memcmp(dst, src, PACKET_KB * 1024))
            nacks++;
        else
            acks++;
        kb += PACKET_KB;
        /* the link: the packet is not through before its time at the host's speed */
        elapsed = now_ms() - start;
        if (elapsed < (uint64_t)kb * 1000 / kbps)
            usleep(((uint64_t)kb * 1000 / kbps - elapsed) * 1000);
        if (!link_rtt(hConn))
            break;
        count(hConn, transferType == 1 ? 0 : 1, transferType == 0 ? 0 : 1);
        elapsed = now_ms() - start;
        if (cb(p, elapsed ? (uint32_t)((uint64_t)kb * 1000 / elapsed) : kb, acks, nacks, 0, other))
            break;
    }
    free(src);
    free(dst);
    return E_OK;
}

typedef struct { uint32_t h; ConnInfo info; } ConnRow;

/* the sessions the server holds (logged-in connections) and the test connections, in that order */
static int list_connections(ConnRow **rows)
{
    int n = 0;
    *rows = calloc((size_t)(n_g_conn + n_g_link) + 1, sizeof **rows);
    for (int i = 0; i < n_g_conn; i++)
        if (g_conn[i].used && g_conn[i].user) {
            ConnRow *r = &(*rows)[n++];
            Obj *u = tw_obj(g_conn[i].user);
            r->h = 0x100u + (uint32_t)i;
            snprintf(r->info.hostName, sizeof r->info.hostName, "%s@%s", u ? u->name : "?", g_srv[g_conn[i].server].name);
            tw_copy(r->info.purpose, g_conn[i].purpose, sizeof r->info.purpose);
            r->info.srcConnection = r->h;
            r->info.connState = 2;   /* local: the console runs beside the server */
            r->info.dstAddress.type = 1;
            r->info.dstAddress.addr[0] = 127, r->info.dstAddress.addr[3] = 1;
        }
    for (int i = 0; i < n_g_link; i++)
        if (link_of(LINK_BASE + (uint32_t)i)) {
            ConnRow *r = &(*rows)[n++];
            Prop *a = tw_prop(g_link[i].host, PID_ADDRESS);
            Obj *h = tw_obj(g_link[i].host);
            r->h = LINK_BASE + (uint32_t)i;
            tw_copy(r->info.hostName, h ? h->name : "", sizeof r->info.hostName);
            tw_copy(r->info.purpose, g_link[i].purpose, sizeof r->info.purpose);
            r->info.srcConnection = r->h;
            r->info.dstConnection = g_link[i].session;
            r->info.connState = 0;   /* outgoing, to the machine */
            if (a && a->size >= sizeof(PrpAddress))
                r->info.dstAddress = ((PrpAddress *)a->data)->address;
            r->info.sendAck = g_link[i].sent;
            r->info.recvAck = g_link[i].received;
        }
    return n;
}

uint32_t BasEnumConnections(uint32_t hConn, uint32_t (*cb)(uint32_t, ConnInfo *, uint32_t), uint32_t other)
{
    ConnRow *rows;
    int n;
    uint32_t rc = 0;
    {
        LOCKED;
        if (!link_of(hConn))
            return E_INVALID_CONN;
        n = list_connections(&rows);
    }
    for (int i = 0; i < n && !rc; i++)
        rc = cb(hConn, &rows[i].info, other);
    free(rows);
    return E_OK;
}

/* rows of (flags, description, value); flags 1 marks a heading */
typedef struct { uint32_t flags; char a[64], b[128]; } Row;
typedef struct { Row *r; int n; } Rows;

static void row(Rows *t, uint32_t flags, const char *a, const char *fmt, ...)
    __attribute__((format(printf, 4, 5)));
static void row(Rows *t, uint32_t flags, const char *a, const char *fmt, ...)
{
    va_list ap;
    Row *r;
    t->r = realloc(t->r, (size_t)(t->n + 1) * sizeof *t->r);
    r = &t->r[t->n++];
    r->flags = flags;
    tw_copy(r->a, a, sizeof r->a);
    va_start(ap, fmt);
    vsnprintf(r->b, sizeof r->b, fmt, ap);
    va_end(ap);
}

static uint32_t send_rows(Rows *t, ColumnsCb cb, uint32_t other)
{
    uint32_t rc = 0;
    for (int i = 0; i < t->n && !rc; i++)
        rc = cb(t->r[i].flags, t->r[i].a, t->r[i].b, other);
    free(t->r);
    return E_OK;
}

static const char *when(uint32_t t, char *buf)
{
    time_t tt = t;
    struct tm tm;
    localtime_r(&tt, &tm);
    strftime(buf, 32, "%m/%d/%Y %H:%M:%S", &tm);
    return buf;
}

static void address_rows(Rows *t, uint32_t obj)
{
    Prop *a = tw_prop(obj, PID_ADDRESS);
    char protocol[64], address[128];
    if (a && a->size >= sizeof(PrpAddress)) {
        SvcGetAddressString(&((PrpAddress *)a->data)->address, protocol, address);
        row(t, 0, "Address", "%s %s", protocol, address);
    }
}

/* the details of one connection of the list (connIndex: its source connection) */
uint32_t BasEnumConnDetail(uint32_t hConn, uint32_t connIndex, ColumnsCb cb, uint32_t other)
{
    Rows t = { NULL, 0 };
    char buf[32];
    {
        LOCKED;
        ConnRow *rows, *r = NULL;
        int n;
        if (!link_of(hConn))
            return E_INVALID_CONN;
        n = list_connections(&rows);
        for (int i = 0; i < n; i++)
            if (rows[i].h == connIndex)
                r = &rows[i];
        if (!r) {
            free(rows);
            return E_INVALID_CONN;
        }
        row(&t, 1, "Connection", "%u", r->h);
        row(&t, 0, "Purpose", "%s", r->info.purpose);
        if (r->h < LINK_BASE) {
            Conn *c = tw_conn(r->h);
            row(&t, 0, "User", "%s", r->info.hostName);
            row(&t, 0, "Connected since", "%s", when(c->since, buf));
            int views = 0;
            for (int i = 0; i < n_g_ctx; i++)
                views += g_ctx[i].used && g_ctx[i].conn == r->h;
            row(&t, 0, "Views open", "%d", views);
        } else {
            Link *l = link_of(r->h);
            row(&t, 0, "Machine", "%s", r->info.hostName);
            address_rows(&t, l->host);
            row(&t, 0, "Connected since", "%s", when(l->since, buf));
            row(&t, 0, "For session", "%u", l->session);
            row(&t, 0, "Packets sent", "%u", l->sent);
            row(&t, 0, "Packets received", "%u", l->received);
        }
        free(rows);
    }
    return send_rows(&t, cb, other);
}

/* what the server knows of an object: the server's own figures for the tree root, a
   machine's address, reachability and drivers, or an object's class and place */
uint32_t BasEnumDiagnosticElements(uint32_t hConn, uint32_t objectId, ColumnsCb cb, uint32_t other)
{
    Rows t = { NULL, 0 };
    char buf[32];
    {
        LOCKED;
        Conn *c = tw_conn(hConn);
        Obj *o;
        Cls *k;
        if (!c)
            return E_INVALID_CONN;
        if (!(o = object(objectId)))
            return E_INVALID_OBJECT;
        k = tw_cls(o->cls);
        row(&t, 1, o->name, "%s", k ? k->name : "");
        if (o->parent == NULLID) {
            int sessions = 0, links = 0, queued = 0, machines = 0, down = 0;
            for (int i = 0; i < n_g_conn; i++)
                sessions += g_conn[i].used && g_conn[i].user;
            for (int i = 0; i < n_g_link; i++)
                links += link_of(LINK_BASE + (uint32_t)i) != NULL;
            for (int i = 0; i < n_g_obj; i++) {
                queued += g_obj[i].queued;
                machines += g_obj[i].cls == OC_DRIVER_MACHINE;
            }
            for (int i = 0; i < n_g_host; i++)
                down += g_host[i].down;
            row(&t, 0, "Server", "%s", g_srv[c->server].name);
            row(&t, 0, "Build", "%d", TW_BUILD);
            row(&t, 0, "Running since", "%s", when(g_start, buf));
            row(&t, 0, "Sessions logged in", "%d", sessions);
            row(&t, 0, "Test connections", "%d", links);
            row(&t, 0, "Objects in the database", "%d", n_g_obj);
            row(&t, 0, "Jobs in the queue", "%d", queued);
            row(&t, 0, "Machines", "%d (%d not answering)", machines, down);
        } else if (o->cls == OC_DRIVER_MACHINE) {
            Host *h = host_info(o->id);
            int drivers = 0, volumes = 0;
            address_rows(&t, o->id);
            if (h && h->down)
                row(&t, 0, "State", "not answering");
            else {
                row(&t, 0, "State", "answering");
                row(&t, 0, "Round trip", "%u ms", h ? h->rttMs : 1);
                row(&t, 0, "Link speed", "%u KB per second", h && h->kbPerSec ? h->kbPerSec : 10000);
            }
            for (int i = 0; i < n_g_obj; i++)
                if (g_obj[i].parent == o->id) {
                    drivers += g_obj[i].cls >= OC_DRIVER_FIRST && g_obj[i].cls < OC_VOLUME;
                    volumes += g_obj[i].cls == OC_VOLUME;
                }
            row(&t, 0, "Drivers", "%d", drivers);
            row(&t, 0, "Volumes", "%d", volumes);
        } else
            row(&t, 0, "Machine", "%s", host_of(o)->name);
    }
    return send_rows(&t, cb, other);
}
