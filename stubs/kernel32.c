/* Stand-in for the parts of Windows' kernel32.dll that this project calls, for running on Linux:
 * events (used by the registry change notification) and the wireless device. Built as
 * libkernel32.so.
 *
 * The device: CreateFileW("\\.\<adapter name>") opens the adapter named in the state file given
 * by the WL_DEVICE_STATE environment variable, and DeviceIoControl answers its driver requests
 * (OID query and set, named value get and set) from a per-adapter store of values: a get returns
 * what the state file held or what was last set. Only association is added: setting "ssid"
 * connects ("link" becomes 1, "bssid" takes "ap_bssid"), setting "disassoc" drops the link.
 *
 * State file: "[<adapter name>]" starts an adapter; then lines "<name> = <tokens>", where name is a
 * named value or an OID in hex (0x...), and each token is u8:N, u16:N or u32:N (little-endian),
 * "text" (the bytes, no terminator), z"text" (with a terminator) or x<hex bytes>. '#' starts a
 * comment line. */
#include <ctype.h>
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <time.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include "wstr.h"

#define WAIT_OBJECT_0 0u
#define WAIT_TIMEOUT 258u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu

typedef struct {
    uint32_t tag;
    pthread_mutex_t m;
    pthread_cond_t c;
    int manual;
    int state;
} event_t;

static event_t *as_event(void *h)
{
    event_t *e = (event_t *)h;
    return (e && e->tag == TAG_EVENT) ? e : NULL;
}

void *CreateEventW(void *sa, int bManualReset, int bInitialState, const uint16_t *name)
{
    (void)sa; (void)name;
    event_t *e = calloc(1, sizeof *e);
    if (!e) return NULL;
    e->tag = TAG_EVENT;
    pthread_mutex_init(&e->m, NULL);
    pthread_cond_init(&e->c, NULL);
    e->manual = bManualReset != 0;
    e->state = bInitialState != 0;
    return e;
}

int SetEvent(void *h)
{
    event_t *e = as_event(h);
    if (!e) return 0;
    pthread_mutex_lock(&e->m);
    e->state = 1;
    pthread_cond_broadcast(&e->c);
    pthread_mutex_unlock(&e->m);
    return 1;
}

int ResetEvent(void *h)
{
    event_t *e = as_event(h);
    if (!e) return 0;
    pthread_mutex_lock(&e->m);
    e->state = 0;
    pthread_mutex_unlock(&e->m);
    return 1;
}

uint32_t WaitForSingleObject(void *h, uint32_t ms)
{
    event_t *e = as_event(h);
    if (!e) return WAIT_FAILED;
    struct timespec until;
    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += ms / 1000;
    until.tv_nsec += (long)(ms % 1000) * 1000000L;
    if (until.tv_nsec >= 1000000000L) { until.tv_sec++; until.tv_nsec -= 1000000000L; }
    pthread_mutex_lock(&e->m);
    int rc = 0;
    while (!e->state && rc != ETIMEDOUT) {
        if (ms == 0) rc = ETIMEDOUT;
        else if (ms == INFINITE) pthread_cond_wait(&e->c, &e->m);
        else rc = pthread_cond_timedwait(&e->c, &e->m, &until);
    }
    int signalled = e->state;
    if (signalled && !e->manual) e->state = 0;
    pthread_mutex_unlock(&e->m);
    return signalled ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
}

int CloseHandle(void *h)
{
    if (h && *(uint32_t *)h == TAG_DEVICE) {
        *(uint32_t *)h = 0;
        free(h);
        return 1;
    }
    event_t *e = as_event(h);
    if (e) {
        e->tag = 0;
        pthread_mutex_destroy(&e->m);
        pthread_cond_destroy(&e->c);
        free(e);
        return 1;
    }
    return 0;
}

/* ---- the wireless device ---- */

#define IOCTL_QUERY_OID 0x00170002u
#define IOCTL_SET_OID   0x00170006u
#define IOCTL_GET_VAR   0x0017000Au
#define IOCTL_SET_VAR   0x0017000Eu
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_FUNCTION 1
#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NOT_SUPPORTED 50

typedef struct value {
    char name[64];
    unsigned char *data;
    uint32_t len;
    struct value *next;
} value_t;

typedef struct adapter {
    char name[128];
    value_t *values;
    struct adapter *next;
} adapter_t;

typedef struct {
    uint32_t tag;
    adapter_t *adapter;
} device_t;

static pthread_mutex_t g_dev = PTHREAD_MUTEX_INITIALIZER;
static adapter_t *g_adapters;
static int g_loaded;
static __thread uint32_t g_last_error;

uint32_t GetLastError(void) { return g_last_error; }

static value_t *find_value(adapter_t *a, const char *name)
{
    for (value_t *v = a->values; v; v = v->next)
        if (strcasecmp(v->name, name) == 0) return v;
    return NULL;
}

static void put_value(adapter_t *a, const char *name, const unsigned char *data, uint32_t len)
{
    value_t *v = find_value(a, name);
    if (!v) {
        v = calloc(1, sizeof *v);
        snprintf(v->name, sizeof v->name, "%s", name);
        v->next = a->values;
        a->values = v;
    }
    free(v->data);
    v->data = malloc(len ? len : 1);
    memcpy(v->data, data, len);
    v->len = len;
}

static uint32_t parse_tokens(char *p, unsigned char *out, uint32_t cap)
{
    uint32_t n = 0;
    while (*p) {
        while (*p == ' ' || *p == '\t') p++;
        if (!*p || *p == '\n' || *p == '\r') break;
        int zero = 0;
        if (p[0] == 'z' && p[1] == '"') { zero = 1; p++; }
        if (*p == '"') {
            char *end = strchr(p + 1, '"');
            if (!end) break;
            for (char *c = p + 1; c < end && n < cap; c++) out[n++] = (unsigned char)*c;
            if (zero && n < cap) out[n++] = 0;
            p = end + 1;
        } else if (*p == 'x') {
            p++;
            unsigned v;
            while (n < cap && isxdigit((unsigned char)p[0]) && isxdigit((unsigned char)p[1]) && sscanf(p, "%2x", &v) == 1) { out[n++] = (unsigned char)v; p += 2; }
        } else {
            int size = (strncmp(p, "u8:", 3) == 0) ? 1 : (strncmp(p, "u16:", 4) == 0) ? 2 : 4;
            p = strchr(p, ':');
            if (!p) break;
            unsigned long long v = strtoull(p + 1, &p, 0);
            for (int i = 0; i < size && n < cap; i++) out[n++] = (unsigned char)(v >> (8 * i));
        }
    }
    return n;
}

static void load_state(void)
{
    const char *file = getenv("WL_DEVICE_STATE");
    FILE *f = file ? fopen(file, "r") : NULL;
    static char line[65536];
    static unsigned char data[32768];
    adapter_t *cur = NULL;
    while (f && fgets(line, sizeof line, f)) {
        char *p = line;
        while (*p == ' ' || *p == '\t') p++;
        if (*p == '#' || *p == '\n' || *p == '\r' || !*p) continue;
        if (*p == '[') {
            char *end = strchr(p, ']');
            if (!end) continue;
            *end = 0;
            cur = calloc(1, sizeof *cur);
            snprintf(cur->name, sizeof cur->name, "%s", p + 1);
            cur->next = g_adapters;
            g_adapters = cur;
            continue;
        }
        char *eq = strchr(p, '=');
        if (!cur || !eq) continue;
        char *name_end = eq;
        while (name_end > p && (name_end[-1] == ' ' || name_end[-1] == '\t')) name_end--;
        *name_end = 0;
        uint32_t n = parse_tokens(eq + 1, data, sizeof data);
        put_value(cur, p, data, n);
    }
    if (f) fclose(f);
}

void *CreateFileW(const uint16_t *lpFileName, uint32_t access, uint32_t share, void *sa, uint32_t disposition, uint32_t flags, void *tmpl)
{
    (void)access; (void)share; (void)sa; (void)disposition; (void)flags; (void)tmpl;
    char path[256];
    wstr_to_utf8(lpFileName, -1, path, sizeof path);
    const char *name = (strncmp(path, "\\\\.\\", 4) == 0) ? path + 4 : path;
    pthread_mutex_lock(&g_dev);
    if (!g_loaded) { load_state(); g_loaded = 1; }
    adapter_t *a = g_adapters;
    while (a && strcasecmp(a->name, name) != 0) a = a->next;
    pthread_mutex_unlock(&g_dev);
    if (!a) { g_last_error = ERROR_FILE_NOT_FOUND; return (void *)(intptr_t)-1; }
    device_t *d = calloc(1, sizeof *d);
    d->tag = TAG_DEVICE;
    d->adapter = a;
    return d;
}

static int fail(uint32_t err) { g_last_error = err; return 0; }

int DeviceIoControl(void *h, uint32_t code, const unsigned char *in, uint32_t inLen, unsigned char *out, uint32_t outLen, uint32_t *returned, void *overlapped)
{
    (void)overlapped;
    device_t *d = (device_t *)h;
    char name[64];
    uint32_t hdr;
    if (returned) *returned = 0;
    if (!d || d->tag != TAG_DEVICE) return fail(6);
    if (code == IOCTL_QUERY_OID || code == IOCTL_SET_OID) {
        uint32_t oid;
        if (inLen < 4) return fail(ERROR_INVALID_PARAMETER);
        memcpy(&oid, in, 4);
        snprintf(name, sizeof name, "0x%08X", oid);
        hdr = 4;
    } else if (code == IOCTL_GET_VAR || code == IOCTL_SET_VAR) {
        size_t n = strnlen((const char *)in, inLen);
        if (n == inLen || n >= sizeof name) return fail(ERROR_INVALID_PARAMETER);
        memcpy(name, in, n + 1);
        hdr = (uint32_t)n + 1;
    } else {
        return fail(ERROR_INVALID_FUNCTION);
    }
    pthread_mutex_lock(&g_dev);
    adapter_t *a = d->adapter;
    int ok = 1;
    if (code == IOCTL_QUERY_OID || code == IOCTL_GET_VAR) {
        value_t *v = find_value(a, name);
        if (!v) ok = fail(ERROR_NOT_SUPPORTED);
        else if (v->len > outLen) { ok = fail(ERROR_INSUFFICIENT_BUFFER); if (returned) *returned = v->len; }
        else { memcpy(out, v->data, v->len); if (returned) *returned = v->len; }
    } else {
        put_value(a, name, in + hdr, inLen - hdr);
        if (strcasecmp(name, "ssid") == 0) {
            uint32_t len = 0, up;
            if (inLen - hdr >= 4) memcpy(&len, in + hdr, 4);
            up = len != 0;
            put_value(a, "link", (unsigned char *)&up, 4);
            value_t *ap = find_value(a, "ap_bssid");
            if (up && ap) put_value(a, "bssid", ap->data, ap->len);
        } else if (strcasecmp(name, "disassoc") == 0) {
            unsigned char zero[36] = {0};
            put_value(a, "link", zero, 4);
            put_value(a, "ssid", zero, 36);
            put_value(a, "bssid", zero, 6);
        }
    }
    pthread_mutex_unlock(&g_dev);
    return ok;
}
