/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Device, media and storage settings: the seed.txt "setting" records (the
   address, media control, command and storage properties of an object), the text of a transport
   address, and the removal of an object hive (the audit log's clear). The properties are kept
   and read back by DtbPutProperty / DtbGetProperty like any other. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define PID_ADDRESS 0x01000000u
#define PID_MEDIA_CONTROL 0x01000014u
#define PID_COMMAND 0x01000021u
#define PID_STORAGE 0x41000013u

#define XPT_TCPIP 1                  /* XPTADDR.type: the protocols the stand-in names */
#define XPT_IPX   2
#define XPT_SCSI  3

#pragma pack(push, 1)
typedef struct { uint32_t xptType; XPTADDR address; uint8_t uniqueId[64]; } PrpAddress;        /* 88 */
typedef struct {
    uint32_t firstFormatTime, lastFormatTime, lastWriteTime, lastReadTime, mBytesRead, mBytesWritten;
    uint32_t countRead, countWritten, expireTime, expireCount, numberSessions, currentKBytes;
    uint32_t logicalFormatType, mediaClass, flags, mediaIdentifier;
    char volumeTag[64];
} PrpMediaControl;                                                                                 /* 128 */
typedef struct { char preCommand[200], postCommand[200], failCommand[200]; } PrpCommand;          /* 600 */
typedef struct { uint32_t forkOnBackup, auditEnable; } PrpStorage;                                /* 8 */
#pragma pack(pop)

static void put_prop(uint32_t obj, uint32_t pid, const void *data, uint32_t size)
{
    Prop *p = tw_prop(obj, pid);
    if (!p) {
        p = ADD(g_prop);
        p->obj = obj;
        p->pid = pid;
    }
    p->data = realloc(p->data, size);
    memcpy(p->data, data, size);
    p->size = size;
}

/* "days ago" as a time; "-" (or anything not a number) is never */
static uint32_t days_ago(const char *s)
{
    char *e;
    unsigned long d = strtoul(s, &e, 10);
    return e == s ? 0 : g_start - (uint32_t)d * 86400u;
}

/* seed.txt:  setting <object id> <kind> <fields> (the kinds: see the comment of the section) */
void tw_seed_setting(char *s)
{
    char kind[16], rest[1024] = "", *w;
    unsigned obj;
    if (sscanf(s, "%u %15s %1023[^\n]", &obj, kind, rest) < 2)
        return;
    if (!strcmp(kind, "address")) {          /* <transport type> <protocol> <net, hex> <bytes, dotted> */
        PrpAddress a = { 0 };
        unsigned t, b[12] = { 0 };
        int n = 0;
        char bytes[128] = "";
        if (sscanf(rest, "%u %u %x %127s", &a.xptType, &t, &a.address.net, bytes) < 4)
            return;
        a.address.type = t;
        for (w = strtok(bytes, "."); w && n < 12; w = strtok(NULL, "."))
            b[n++] = (unsigned)strtoul(w, NULL, 0);
        for (int i = 0; i < n; i++)
            a.address.addr[i] = (uint8_t)b[i];
        put_prop(obj, PID_ADDRESS, &a, sizeof a);
    } else if (!strcmp(kind, "media")) {     /* 4 times (days ago), 7 counters, media id, volume tag */
        PrpMediaControl m = { 0 };
        char t[4][16];
        if (sscanf(rest, "%15s %15s %15s %15s %u %u %u %u %u %u %u %63s", t[0], t[1], t[2], t[3], &m.mBytesRead,
                   &m.mBytesWritten, &m.countRead, &m.countWritten, &m.numberSessions, &m.currentKBytes,
                   &m.mediaIdentifier, m.volumeTag) < 12)
            return;
        m.firstFormatTime = days_ago(t[0]);
        m.lastFormatTime = days_ago(t[1]);
        m.lastWriteTime = days_ago(t[2]);
        m.lastReadTime = days_ago(t[3]);
        put_prop(obj, PID_MEDIA_CONTROL, &m, sizeof m);
    } else if (!strcmp(kind, "command")) {   /* <before>|<after success>|<after failure> */
        PrpCommand c = { "", "", "" };
        char *f[3] = { rest, NULL, NULL };
        for (int i = 1; i < 3 && f[i - 1] && (f[i] = strchr(f[i - 1], '|')); i++)
            *f[i]++ = 0;
        tw_copy(c.preCommand, f[0], sizeof c.preCommand);
        tw_copy(c.postCommand, f[1], sizeof c.postCommand);
        tw_copy(c.failCommand, f[2], sizeof c.failCommand);
        put_prop(obj, PID_COMMAND, &c, sizeof c);
    } else if (!strcmp(kind, "storage")) {   /* <stream 0|1> <audit 0|1> */
        PrpStorage st = { 0, 0 };
        if (sscanf(rest, "%u %u", &st.forkOnBackup, &st.auditEnable) < 2)
            return;
        put_prop(obj, PID_STORAGE, &st, sizeof st);
    }
}

/* the protocol's name and the address in its usual notation */
uint32_t SvcGetAddressString(const XPTADDR *address, char *pProtocol, char *pAddress)
{
    const uint8_t *a;
    if (!address || !pProtocol || !pAddress)
        return E_INVALID_COMMAND;
    a = address->addr;
    switch (address->type) {
    case XPT_TCPIP:
        strcpy(pProtocol, "TCP/IP");
        if (a[4] || a[5])
            sprintf(pAddress, "%u.%u.%u.%u port %u", a[0], a[1], a[2], a[3], a[4] << 8 | a[5]);
        else
            sprintf(pAddress, "%u.%u.%u.%u", a[0], a[1], a[2], a[3]);
        break;
    case XPT_IPX:
        strcpy(pProtocol, "IPX");
        sprintf(pAddress, "%08X:%02X%02X%02X%02X%02X%02X", address->net, a[0], a[1], a[2], a[3], a[4], a[5]);
        break;
    case XPT_SCSI:
        strcpy(pProtocol, "SCSI");
        sprintf(pAddress, "Adapter %u, bus %u, target %u, LUN %u", a[0], a[1], a[2], a[3]);
        break;
    default:
        sprintf(pProtocol, "Protocol %u", address->type);
        pAddress[0] = 0;
        for (int i = 0; i < 12; i++)
            sprintf(pAddress + strlen(pAddress), "%02X", a[i]);
    }
    return E_OK;
}

/* the hive is gone: its text is dropped (a later open without the create flag finds nothing) */
uint32_t DtbRemoveObjectHive(uint32_t hContext, uint32_t objectId, uint32_t hiveId)
{
    LOCKED;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!tw_obj(objectId))
        return E_INVALID_OBJECT;
    for (int i = 0; i < n_g_hive; i++)
        if (g_hive[i].obj == objectId && g_hive[i].hive == hiveId) {
            free(g_hive[i].text);
            g_hive[i] = g_hive[--n_g_hive];
            return E_OK;
        }
    return E_FILE_NOT_FOUND;
}
