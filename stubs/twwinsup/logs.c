/* Stand-in for the backup engine's native library: a plain in-memory stand-in that lets the
   project's code run. Object hives (text kept per object and hive id: job logs, the media
   instructions), job logs (the cPID_LOGS property and its enumerator) and the media
   requirements of the queued jobs. */
#include "twwinsup.h"
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>

typedef uint32_t (*LogCb)(uint32_t hContext, uint32_t objectId, const char *objectName, const char *path,
                          uint32_t time, uint32_t hiveId, uint32_t other);

typedef struct { int used; uint32_t obj, hive; } Open;     /* an open hive handle */
static Open *g_open;
static int n_g_open;

static Hive *find_hive(uint32_t obj, uint32_t hive)
{
    for (int i = 0; i < n_g_hive; i++)
        if (g_hive[i].obj == obj && g_hive[i].hive == hive)
            return &g_hive[i];
    return NULL;
}

/* the hive an open handle names, or NULL */
static Hive *open_hive(uint32_t hHive)
{
    int i = (int)hHive - 0x2000;
    return i >= 0 && i < n_g_open && g_open[i].used ? find_hive(g_open[i].obj, g_open[i].hive) : NULL;
}

/* the hive's text, replaced (the hive is made if missing) */
void tw_hive_put(uint32_t obj, uint32_t hive, const char *text)
{
    Hive *h = find_hive(obj, hive);
    if (!h) {
        h = ADD(g_hive);
        h->obj = obj;
        h->hive = hive;
    }
    free(h->text);
    h->text = strdup(text ? text : "");
}

/* a hive that does not exist is made empty when createFlag is set */
uint32_t DtbOpenObjectHive(uint32_t hContext, uint32_t objectId, uint32_t hiveId, uint32_t createFlag,
                           uint32_t *hHive)
{
    LOCKED;
    int i;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!tw_obj(objectId))
        return E_INVALID_OBJECT;
    if (!find_hive(objectId, hiveId)) {
        if (!createFlag)
            return E_FILE_NOT_FOUND;
        tw_hive_put(objectId, hiveId, "");
    }
    for (i = 0; i < n_g_open && g_open[i].used; i++)
        ;
    if (i == n_g_open)
        ADD(g_open);
    g_open[i].used = 1;
    g_open[i].obj = objectId;
    g_open[i].hive = hiveId;
    *hHive = 0x2000u + (uint32_t)i;
    return E_OK;
}

/* the size to read: the text and its closing NUL */
uint32_t DtbGetObjectHiveSize(uint32_t hContext, uint32_t objectId, uint32_t hHive, uint32_t *size)
{
    LOCKED;
    Hive *h;
    (void)objectId;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(h = open_hive(hHive)))
        return E_FILE_NOT_FOUND;
    *size = (uint32_t)strlen(h->text) + 1;
    return E_OK;
}

/* at most *size - 1 characters from offset, then a NUL; *size becomes the characters read */
uint32_t DtbReadObjectHive(uint32_t hContext, uint32_t hHive, uint32_t offset, uint32_t *size, char *buffer)
{
    LOCKED;
    Hive *h;
    size_t len, n;
    if (!tw_ctx(hContext))
        return E_INVALID_CONTEXT;
    if (!(h = open_hive(hHive)))
        return E_FILE_NOT_FOUND;
    len = strlen(h->text);
    n = offset < len ? len - offset : 0;
    if (!*size)
        return E_BUFFER_SMALL;
    if (n > *size - 1)
        n = *size - 1;
    memcpy(buffer, h->text + (offset < len ? offset : len), n);
    buffer[n] = 0;
    *size = (uint32_t)n;
    return E_OK;
}

uint32_t DtbCloseObjectHive(uint32_t hContext, uint32_t objectId, uint32_t hHive)
{
    LOCKED;
    int i = (int)hHive - 0x2000;
    (void)hContext;
    (void)objectId;
    if (i < 0 || i >= n_g_open || !g_open[i].used)
        return E_FILE_NOT_FOUND;
    g_open[i].used = 0;
    return E_OK;
}
