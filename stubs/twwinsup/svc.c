/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Service calls: start-up, messages and error texts, token expansion,
   time, profile values, the server list and service connections. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <time.h>

#define PROFILE_HANDLE 0x70u

typedef uint32_t (*EnumServicesCb)(const char *name, uint32_t type, uint32_t flags, XPTADDR *address, uint32_t otherInfo);

static struct { uint32_t group; int count; } g_grp[16];
static char g_base[16][64];          /* message tables read so far */
static Msg *g_ph;                    /* placeholder texts handed out, kept for good */
static int n_g_ph;

/* a text that stays valid: the table entry, or a kept placeholder "<what> <id>" */
static const char *text_or_placeholder(const char *text, const char *what, uint32_t id)
{
    char buf[64];
    Msg *m;
    if (text)
        return text;
    for (int i = 0; i < n_g_ph; i++)
        if (g_ph[i].id == id && !strncmp(g_ph[i].text, what, strlen(what)))
            return g_ph[i].text;
    snprintf(buf, sizeof buf, "%s %u", what, id);
    m = ADD(g_ph);
    m->id = id;
    return m->text = strdup(buf);
}

/* copy into a caller buffer of max bytes */
static uint32_t put(char *buf, uint32_t max, const char *s)
{
    size_t len = strlen(s);
    if (!buf || !max)
        return E_INVALID_COMMAND;
    snprintf(buf, max, "%s", s);
    return len >= max ? E_BUFFER_SMALL : E_OK;
}

static const char *error_text(uint32_t code)
{
    static int tried;
    if (!tried) {
        tried = 1;
        tw_load_tab(&g_errs, "errors.txt");
    }
    return tw_tab_get(&g_errs, code);
}

uint32_t SvcInitialize(int32_t initType, uint32_t argC, char **argV)
{
    LOCKED;
    (void)initType, (void)argC, (void)argV;
    return tw_init();
}

uint32_t SvcDeinitialize(int32_t initType)
{
    (void)initType;
    return E_OK;                     /* the server state outlives the sessions */
}

/* loads <baseName>.txt beside the library once; load and unload are counted per group */
uint32_t SvcLoadMessage(uint32_t groupId, const char *baseName, uint32_t versionId)
{
    LOCKED;
    int i, b, free = -1;
    uint32_t rc;
    (void)versionId;
    for (i = 0; i < 16; i++) {
        if (g_grp[i].count && g_grp[i].group == groupId) {
            g_grp[i].count++;
            return E_OK;
        }
        if (!g_grp[i].count && free < 0)
            free = i;
    }
    if (free < 0 || !baseName)
        return E_INVALID_COMMAND;
    for (b = 0; b < 16 && g_base[b][0] && strcmp(g_base[b], baseName); b++)
        ;
    if (b == 16)
        return E_INVALID_COMMAND;
    if (!g_base[b][0]) {
        char file[80];
        snprintf(file, sizeof file, "%s.txt", baseName);
        if ((rc = tw_load_tab(&g_msgs, file)))
            return rc;
        tw_copy(g_base[b], baseName, sizeof g_base[b]);
    }
    g_grp[free].group = groupId;
    g_grp[free].count = 1;
    return E_OK;
}

uint32_t SvcUnloadMessage(uint32_t groupId)
{
    LOCKED;
    for (int i = 0; i < 16; i++)
        if (g_grp[i].count && g_grp[i].group == groupId) {
            g_grp[i].count--;
            return E_OK;
        }
    return E_INVALID_COMMAND;
}

const char *SvcGetMessagePtr(uint32_t messageId)
{
    LOCKED;
    return text_or_placeholder(tw_tab_get(&g_msgs, messageId), "Message", messageId);
}

uint32_t SvcGetLoadableMessage(uint32_t messageId, uint32_t maxLen, char *pString)
{
    LOCKED;
    return put(pString, maxLen, text_or_placeholder(tw_tab_get(&g_msgs, messageId), "Message", messageId));
}

const char *SvcGetErrorMessagePtr(uint32_t errorCode)
{
    LOCKED;
    return text_or_placeholder(error_text(errorCode), "Error", errorCode);
}

/* code | 0x8000 asks for the long explanation; without one the short text is given */
uint32_t SvcGetErrorLoadableMessage(uint32_t errorCode, uint32_t maxLen, char *pString)
{
    LOCKED;
    const char *t = error_text(errorCode);
    if (!t)
        t = error_text(errorCode & ~0x8000u);
    return put(pString, maxLen, text_or_placeholder(t, "Error", errorCode & ~0x8000u));
}

/* The caller's buffer is a StringBuilder of unknown capacity, at least max(16, length of the
   text it holds); the result is kept within that. */
uint32_t SvcExpandString(char *string)
{
    static const char *tok[][2] = {
        { "$product$", "Backup" }, { "$mfg$", "Backup" }, { "$prefix$", "bk" },
        { "$buynowurl$", "Page_Thanks.aspx" },
    };
    char out[4096] = "", *s = string;
    size_t n = 0, cap;
    if (!string)
        return E_INVALID_COMMAND;
    cap = strlen(string) > 16 ? strlen(string) : 16;
    while (*s && n < sizeof out - 1) {
        size_t i, k = sizeof tok / sizeof tok[0];
        for (i = 0; i < k && strncasecmp(s, tok[i][0], strlen(tok[i][0])); i++)
            ;
        if (i < k) {
            n += snprintf(out + n, sizeof out - n, "%s", tok[i][1]);
            s += strlen(tok[i][0]);
        } else
            out[n++] = *s++;
    }
    out[n < sizeof out ? n : sizeof out - 1] = 0;
    return put(string, (uint32_t)cap + 1, out);
}

uint32_t SvcIsNetworkAvailable(void)
{
    return 0;                        /* no network: the login list comes from SvcEnumServices */
}

uint32_t SvcGetZoneName(char *pZoneName)
{
    LOCKED;
    uint32_t rc = tw_init();
    if (rc)
        return rc;
    if (!n_g_srv)
        return E_SERVER_NOT_FOUND;
    strcpy(pZoneName, g_srv[0].name);
    return E_OK;
}

/* the servers of seed.txt, each at the loopback address; a non-zero callback result stops */
uint32_t SvcEnumServices(uint32_t serviceId, EnumServicesCb cb, uint32_t other)
{
    Server list[16];
    int n = 0;
    {
        LOCKED;
        uint32_t rc = tw_init();
        if (rc)
            return rc;
        for (; n < n_g_srv && n < 16; n++)
            list[n] = g_srv[n];
    }
    for (int i = 0; i < n; i++) {
        XPTADDR a = { 1, 0, { 127, 0, 0, 1 } };
        if (cb(list[i].name, serviceId, 0, &a, other))
            break;
    }
    return E_OK;
}

uint32_t SvcAllocateServiceConnection(const char *serviceName, int32_t serviceId, const char *purpose,
                                      uint32_t options, uint32_t *phConn)
{
    LOCKED;
    int s, i;
    uint32_t rc = tw_init();
    (void)serviceId, (void)purpose, (void)options;
    if (rc)
        return rc;
    for (s = 0; s < n_g_srv && serviceName && *serviceName && strcasecmp(g_srv[s].name, serviceName); s++)
        ;
    if (s == n_g_srv)
        return E_SERVER_NOT_FOUND;
    for (i = 0; i < n_g_conn && g_conn[i].used; i++)
        ;
    if (i == n_g_conn)
        ADD(g_conn);
    g_conn[i].used = 1;
    g_conn[i].server = s;
    g_conn[i].user = 0;
    *phConn = 0x100u + (uint32_t)i;
    return E_OK;
}

uint32_t SvcReleaseServiceConnection(uint32_t hConn)
{
    LOCKED;
    Conn *c = tw_conn(hConn);
    if (!c)
        return E_INVALID_CONN;
    tw_drop_views(hConn);
    c->used = 0;
    return E_OK;
}

uint32_t SvcGetTime(uint32_t *seconds)
{
    *seconds = (uint32_t)time(NULL);
    return E_OK;
}

/* format: one date flag (1 long, 2 short, 4 fixed) and/or one time flag (8 long, 0x10 short,
   0x20 fixed); 0x40 puts the time first */
uint32_t SvcGetDateTimeString(uint32_t t, int32_t format, char *pString)
{
    time_t tt = t;
    struct tm tm;
    char d[64] = "", h[32] = "";
    localtime_r(&tt, &tm);
    strftime(d, sizeof d, format & 1 ? "%A, %B %d, %Y" : format & 2 ? "%m/%d/%y" : "%m/%d/%Y", &tm);
    strftime(h, sizeof h, format & 8 ? "%I:%M:%S %p" : format & 0x10 ? "%I:%M %p" : "%H:%M:%S", &tm);
    if (!(format & 7) != !(format & 0x38))   /* a date alone or a time alone */
        strcpy(pString, format & 7 ? d : h);
    else
        sprintf(pString, "%s %s", format & 0x40 ? h : d, format & 0x40 ? d : h);
    return E_OK;
}

uint32_t SvcOpenProfile(const char *pName, const char *pCommandLine, uint32_t *hProf)
{
    (void)pName, (void)pCommandLine;
    *hProf = PROFILE_HANDLE;         /* one profile: the server's settings of seed.txt */
    return E_OK;
}

uint32_t SvcCloseProfile(uint32_t hProf)
{
    return hProf == PROFILE_HANDLE ? E_OK : E_INVALID_PROFILE;
}

static const char *profile_value(const char *section, const char *key)
{
    for (int i = 0; i < n_g_prof; i++)
        if (section && key && !strcasecmp(g_prof[i].section, section) && !strcasecmp(g_prof[i].key, key))
            return g_prof[i].value;
    return NULL;
}

uint32_t SvcGetProfileString(uint32_t hProf, const char *pSection, const char *pKey, const char *pDefValue,
                             uint32_t maxSize, char *pValue)
{
    LOCKED;
    const char *v;
    uint32_t rc = tw_init();
    if (rc)
        return rc;
    v = profile_value(pSection, pKey);
    rc = put(pValue, maxSize, v ? v : pDefValue ? pDefValue : "");
    return hProf != PROFILE_HANDLE ? E_INVALID_PROFILE : rc;
}

/* login/daysLeft is always what is left of the evaluation licence */
uint32_t SvcGetProfileDword(uint32_t hProf, const char *pSection, const char *pKey, uint32_t defValue,
                            uint32_t *pValue)
{
    LOCKED;
    const char *v;
    uint32_t rc = tw_init(), now = (uint32_t)time(NULL);
    if (rc)
        return rc;
    if (hProf != PROFILE_HANDLE)
        return E_INVALID_PROFILE;
    if (pSection && pKey && !strcasecmp(pSection, "login") && !strcasecmp(pKey, "daysLeft"))
        *pValue = tw_licence_expiry() > now ? (tw_licence_expiry() - now) / 86400u : 0;
    else if ((v = profile_value(pSection, pKey)))
        *pValue = (uint32_t)strtoul(v, NULL, 0);
    else
        *pValue = defValue;
    return E_OK;
}
