/* Stand-in for the registry calls of Windows' advapi32.dll, for running on Linux. Built as
 * libadvapi32.so. The registry lives in the folder named by the WL_REGISTRY environment variable:
 * HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER are its subfolders of those names, keys are folders
 * and values are files, names matched without regard to case. A value file is text: its first
 * line is the type (REG_SZ, REG_EXPAND_SZ, REG_DWORD, REG_BINARY or REG_TYPE_<n>), the rest the
 * data (the text, the decimal number, or hex bytes). Change notification covers changes made
 * through this library in the same process. RegSaveKeyW saves a key as a folder of the same
 * layout at the given path; RegRestoreKeyW replaces a key's content with such a folder. */
#include <ctype.h>
#include <dirent.h>
#include <limits.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <unistd.h>
#include "wstr.h"

#define ERROR_SUCCESS 0
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_ACCESS_DENIED 5
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define KEY_SET_VALUE 0x0002u
#define KEY_CREATE_SUB_KEY 0x0004u
#define REG_SZ 1u
#define REG_EXPAND_SZ 2u
#define REG_BINARY 3u
#define REG_DWORD 4u
#define MAXV 65536

int SetEvent(void *h);
int ResetEvent(void *h);

typedef struct {
    uint32_t sam;
    char path[PATH_MAX];
} key_t_;

typedef struct watch {
    char path[PATH_MAX];
    int subtree;
    void *event;
    struct watch *next;
} watch_t;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static watch_t *g_watches;

/* Open keys are slots of a table, so a stale or twice-closed handle is refused, not followed. */
#define KEY_BASE 0x10000
#define MAX_KEYS 65536
static key_t_ *g_keys[MAX_KEYS];

static key_t_ *key_of(void *h)
{
    uintptr_t v = (uintptr_t)h;
    key_t_ *k = NULL;
    pthread_mutex_lock(&g_lock);
    if (v >= KEY_BASE && v < KEY_BASE + MAX_KEYS) k = g_keys[v - KEY_BASE];
    pthread_mutex_unlock(&g_lock);
    return k;
}

static void *add_key(key_t_ *k)
{
    void *h = NULL;
    pthread_mutex_lock(&g_lock);
    for (int i = 1; i < MAX_KEYS && !h; i++) {
        if (!g_keys[i]) { g_keys[i] = k; h = (void *)(uintptr_t)(KEY_BASE + i); }
    }
    pthread_mutex_unlock(&g_lock);
    return h;
}

/* Resolves a handle to its folder and the access it was opened with. */
static int key_path(void *h, char *out, uint32_t *sam)
{
    intptr_t v = (intptr_t)h;
    const char *root = NULL;
    if (v == (intptr_t)(int32_t)0x80000002) root = "HKEY_LOCAL_MACHINE";
    else if (v == (intptr_t)(int32_t)0x80000001) root = "HKEY_CURRENT_USER";
    if (root) {
        const char *base = getenv("WL_REGISTRY");
        if (!base) return ERROR_FILE_NOT_FOUND;
        snprintf(out, PATH_MAX, "%s/%s", base, root);
        mkdir(base, 0777);
        mkdir(out, 0777);
        if (sam) *sam = 0xFFFFFFFFu;
        return ERROR_SUCCESS;
    }
    key_t_ *k = key_of(h);
    if (!k) return ERROR_INVALID_HANDLE;
    snprintf(out, PATH_MAX, "%s", k->path);
    if (sam) *sam = k->sam;
    return ERROR_SUCCESS;
}

static int is_dir(const char *dir, const char *name)
{
    char p[PATH_MAX];
    struct stat st;
    snprintf(p, sizeof p, "%s/%s", dir, name);
    return stat(p, &st) == 0 && S_ISDIR(st.st_mode);
}

static int cmp_names(const void *a, const void *b)
{
    return strcasecmp(*(char *const *)a, *(char *const *)b);
}

/* The names in dir that are folders (want_dirs) or files, sorted; free with free_list. */
static char **list(const char *dir, int want_dirs, int *count)
{
    char **names = NULL;
    int n = 0;
    DIR *d = opendir(dir);
    struct dirent *e;
    while (d && (e = readdir(d))) {
        if (e->d_name[0] == '.' || is_dir(dir, e->d_name) != want_dirs) continue;
        names = realloc(names, sizeof(char *) * (n + 1));
        names[n++] = strdup(e->d_name);
    }
    if (d) closedir(d);
    if (n) qsort(names, n, sizeof(char *), cmp_names);
    *count = n;
    return names;
}

static void free_list(char **names, int n)
{
    for (int i = 0; i < n; i++) free(names[i]);
    free(names);
}

/* The entry of dir matching name without regard to case, into out; 0 if none. */
static int find(const char *dir, const char *name, int want_dir, char *out)
{
    int n, found = 0;
    char **names = list(dir, want_dir, &n);
    for (int i = 0; i < n && !found; i++) {
        if (strcasecmp(names[i], name) == 0) {
            snprintf(out, PATH_MAX, "%s/%s", dir, names[i]);
            found = 1;
        }
    }
    free_list(names, n);
    return found;
}

/* Walks the subkey path below base, creating missing keys when create is set. */
static int resolve(const char *base, const uint16_t *sub, int create, char *out, int *created)
{
    char s[PATH_MAX], cur[PATH_MAX], next[PATH_MAX];
    wstr_to_utf8(sub, -1, s, sizeof s);
    snprintf(cur, sizeof cur, "%s", base);
    if (created) *created = 0;
    for (char *part = strtok(s, "\\"); part; part = strtok(NULL, "\\")) {
        if (strcmp(part, ".") == 0 || strcmp(part, "..") == 0 || strchr(part, '/')) return ERROR_FILE_NOT_FOUND;
        if (!find(cur, part, 1, next)) {
            if (!create) return ERROR_FILE_NOT_FOUND;
            snprintf(next, sizeof next, "%s/%s", cur, part);
            if (mkdir(next, 0777) != 0) return ERROR_ACCESS_DENIED;
            if (created) *created = 1;
        }
        snprintf(cur, sizeof cur, "%s", next);
    }
    snprintf(out, PATH_MAX, "%s", cur);
    return ERROR_SUCCESS;
}

/* File name of a value: '%' and '/' escaped, the default value named "(Default)". */
static void value_file(const uint16_t *name, char *out)
{
    char s[PATH_MAX];
    wstr_to_utf8(name, -1, s, sizeof s);
    if (!s[0]) { strcpy(out, "(Default)"); return; }
    size_t o = 0;
    for (char *p = s; *p && o + 4 < PATH_MAX; p++) {
        if (*p == '%' || *p == '/') o += sprintf(out + o, "%%%02X", (unsigned char)*p);
        else out[o++] = *p;
    }
    out[o] = 0;
}

static void value_name(const char *file, char *out)
{
    size_t o = 0;
    if (strcmp(file, "(Default)") == 0) { out[0] = 0; return; }
    for (const char *p = file; *p; p++) {
        unsigned v;
        if (*p == '%' && sscanf(p + 1, "%2x", &v) == 1) { out[o++] = (char)v; p += 2; }
        else out[o++] = *p;
    }
    out[o] = 0;
}

/* Fires and drops the watches on the key at path or, for subtree watches, above it. */
static void notify(const char *path)
{
    pthread_mutex_lock(&g_lock);
    for (watch_t **pw = &g_watches; *pw;) {
        watch_t *w = *pw;
        size_t n = strlen(w->path);
        if (strcmp(w->path, path) == 0 || (w->subtree && strncmp(w->path, path, n) == 0 && path[n] == '/')) {
            SetEvent(w->event);
            *pw = w->next;
            free(w);
        } else {
            pw = &w->next;
        }
    }
    pthread_mutex_unlock(&g_lock);
}

/* Reads a value file into data (the registry's binary form); returns its size or -1. */
static long read_value(const char *file, uint32_t *type, unsigned char *data)
{
    FILE *f = fopen(file, "rb");
    if (!f) return -1;
    char tname[64] = {0};
    static __thread char text[MAXV];
    if (!fgets(tname, sizeof tname, f)) { fclose(f); return -1; }
    tname[strcspn(tname, "\r\n")] = 0;
    size_t n = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[n] = 0;
    if (n && text[n - 1] == '\n') text[--n] = 0;
    if (n && text[n - 1] == '\r') text[--n] = 0;
    if (strcmp(tname, "REG_SZ") == 0 || strcmp(tname, "REG_EXPAND_SZ") == 0) {
        *type = (tname[4] == 'E') ? REG_EXPAND_SZ : REG_SZ;
        return (long)(utf8_to_wstr(text, (uint16_t *)data, MAXV / 2) + 1) * 2;
    }
    if (strcmp(tname, "REG_DWORD") == 0) {
        uint32_t v = (uint32_t)strtoul(text, NULL, 0);
        *type = REG_DWORD;
        memcpy(data, &v, 4);
        return 4;
    }
    *type = (strcmp(tname, "REG_BINARY") == 0) ? REG_BINARY : (uint32_t)strtoul(tname + 9, NULL, 10);
    long len = 0;
    for (char *p = text; p[0] && p[1] && len < MAXV; ) {
        if (isspace((unsigned char)*p)) { p++; continue; }
        unsigned v;
        if (sscanf(p, "%2x", &v) != 1) break;
        data[len++] = (unsigned char)v;
        p += 2;
    }
    return len;
}

static int write_value(const char *file, uint32_t type, const unsigned char *data, uint32_t cb)
{
    char tmp[PATH_MAX];
    snprintf(tmp, sizeof tmp, "%s.tmp%d", file, (int)getpid());
    FILE *f = fopen(tmp, "wb");
    if (!f) return ERROR_ACCESS_DENIED;
    if (type == REG_SZ || type == REG_EXPAND_SZ) {
        static __thread char text[MAXV * 2];
        wstr_to_utf8((const uint16_t *)data, cb / 2, text, sizeof text);
        fprintf(f, "%s\n%s\n", type == REG_SZ ? "REG_SZ" : "REG_EXPAND_SZ", text);
    } else if (type == REG_DWORD && cb >= 4) {
        uint32_t v;
        memcpy(&v, data, 4);
        fprintf(f, "REG_DWORD\n%u\n", v);
    } else {
        if (type == REG_BINARY) fprintf(f, "REG_BINARY\n");
        else fprintf(f, "REG_TYPE_%u\n", type);
        for (uint32_t i = 0; i < cb; i++) fprintf(f, "%02x", data[i]);
        fprintf(f, "\n");
    }
    fclose(f);
    return rename(tmp, file) == 0 ? ERROR_SUCCESS : ERROR_ACCESS_DENIED;
}

static int open_key(void *hKey, const uint16_t *sub, uint32_t sam, int create, void **out, uint32_t *disp)
{
    char base[PATH_MAX], path[PATH_MAX];
    uint32_t parent_sam;
    int created = 0;
    if (out) *out = NULL;
    int rc = key_path(hKey, base, &parent_sam);
    if (rc) return rc;
    if (create) {
        rc = resolve(base, sub, 0, path, NULL);
        if (rc == ERROR_FILE_NOT_FOUND) {
            if (!(parent_sam & KEY_CREATE_SUB_KEY)) return ERROR_ACCESS_DENIED;
            rc = resolve(base, sub, 1, path, &created);
        }
    } else {
        rc = resolve(base, sub, 0, path, NULL);
    }
    if (rc) return rc;
    key_t_ *k = calloc(1, sizeof *k);
    k->sam = sam;
    snprintf(k->path, sizeof k->path, "%s", path);
    *out = add_key(k);
    if (!*out) { free(k); return ERROR_ACCESS_DENIED; }
    if (disp) *disp = created ? 1 : 2;
    if (created) {
        char parent[PATH_MAX];
        snprintf(parent, sizeof parent, "%s", path);
        *strrchr(parent, '/') = 0;
        notify(parent);
    }
    return ERROR_SUCCESS;
}

int RegOpenKeyExW(void *hKey, const uint16_t *lpSubKey, uint32_t ulOptions, uint32_t samDesired, void **phkResult)
{
    (void)ulOptions;
    return open_key(hKey, lpSubKey, samDesired, 0, phkResult, NULL);
}

int RegCreateKeyExW(void *hKey, const uint16_t *lpSubKey, uint32_t reserved, const uint16_t *lpClass, uint32_t dwOptions,
                    uint32_t samDesired, void *sa, void **phkResult, uint32_t *lpdwDisposition)
{
    (void)reserved; (void)lpClass; (void)dwOptions; (void)sa;
    return open_key(hKey, lpSubKey, samDesired, 1, phkResult, lpdwDisposition);
}

int RegCloseKey(void *hKey)
{
    uintptr_t v = (uintptr_t)hKey;
    key_t_ *k = NULL;
    if ((intptr_t)hKey == (intptr_t)(int32_t)0x80000001 || (intptr_t)hKey == (intptr_t)(int32_t)0x80000002) return ERROR_SUCCESS;
    pthread_mutex_lock(&g_lock);
    if (v >= KEY_BASE && v < KEY_BASE + MAX_KEYS) { k = g_keys[v - KEY_BASE]; g_keys[v - KEY_BASE] = NULL; }
    pthread_mutex_unlock(&g_lock);
    if (!k) return ERROR_INVALID_HANDLE;
    free(k);
    return ERROR_SUCCESS;
}

int RegQueryValueExW(void *hKey, const uint16_t *lpValueName, void *lpReserved, uint32_t *lpType, unsigned char *lpData, uint32_t *lpcbData)
{
    (void)lpReserved;
    char dir[PATH_MAX], file[PATH_MAX], path[PATH_MAX];
    static __thread unsigned char data[MAXV];
    uint32_t type = 0;
    int rc = key_path(hKey, dir, NULL);
    if (rc) return rc;
    value_file(lpValueName, file);
    if (!find(dir, file, 0, path)) return ERROR_FILE_NOT_FOUND;
    long n = read_value(path, &type, data);
    if (n < 0) return ERROR_FILE_NOT_FOUND;
    if (lpType) *lpType = type;
    if (!lpData) { if (lpcbData) *lpcbData = (uint32_t)n; return ERROR_SUCCESS; }
    if (!lpcbData) return ERROR_INVALID_HANDLE;
    if (*lpcbData < (uint32_t)n) { *lpcbData = (uint32_t)n; return ERROR_MORE_DATA; }
    memcpy(lpData, data, n);
    *lpcbData = (uint32_t)n;
    return ERROR_SUCCESS;
}

int RegSetValueExW(void *hKey, const uint16_t *lpValueName, uint32_t reserved, uint32_t dwType, const unsigned char *lpData, uint32_t cbData)
{
    (void)reserved;
    char dir[PATH_MAX], file[PATH_MAX], path[PATH_MAX];
    uint32_t sam;
    int rc = key_path(hKey, dir, &sam);
    if (rc) return rc;
    if (!(sam & KEY_SET_VALUE)) return ERROR_ACCESS_DENIED;
    value_file(lpValueName, file);
    if (!find(dir, file, 0, path)) snprintf(path, sizeof path, "%s/%s", dir, file);
    rc = write_value(path, dwType, lpData, cbData);
    if (!rc) notify(dir);
    return rc;
}

int RegDeleteValueW(void *hKey, const uint16_t *lpValueName)
{
    char dir[PATH_MAX], file[PATH_MAX], path[PATH_MAX];
    uint32_t sam;
    int rc = key_path(hKey, dir, &sam);
    if (rc) return rc;
    if (!(sam & KEY_SET_VALUE)) return ERROR_ACCESS_DENIED;
    value_file(lpValueName, file);
    if (!find(dir, file, 0, path)) return ERROR_FILE_NOT_FOUND;
    unlink(path);
    notify(dir);
    return ERROR_SUCCESS;
}

/* Deletes a key that has no subkeys, with its values. */
int RegDeleteKeyW(void *hKey, const uint16_t *lpSubKey)
{
    char dir[PATH_MAX], path[PATH_MAX], p[PATH_MAX];
    int rc = key_path(hKey, dir, NULL);
    if (rc) return rc;
    if (!lpSubKey || !lpSubKey[0]) return ERROR_ACCESS_DENIED;
    rc = resolve(dir, lpSubKey, 0, path, NULL);
    if (rc) return rc;
    int n;
    char **names = list(path, 1, &n);
    free_list(names, n);
    if (n) return ERROR_ACCESS_DENIED;
    names = list(path, 0, &n);
    for (int i = 0; i < n; i++) { snprintf(p, sizeof p, "%s/%s", path, names[i]); unlink(p); }
    free_list(names, n);
    if (rmdir(path) != 0) return ERROR_ACCESS_DENIED;
    *strrchr(path, '/') = 0;
    notify(path);
    return ERROR_SUCCESS;
}

int RegEnumKeyExW(void *hKey, uint32_t dwIndex, uint16_t *lpName, uint32_t *lpcchName, void *lpReserved,
                  uint16_t *lpClass, uint32_t *lpcchClass, void *lpftLastWriteTime)
{
    (void)lpReserved; (void)lpClass; (void)lpftLastWriteTime;
    char dir[PATH_MAX];
    int rc = key_path(hKey, dir, NULL), n;
    if (rc) return rc;
    char **names = list(dir, 1, &n);
    if ((int)dwIndex >= n) { free_list(names, n); return ERROR_NO_MORE_ITEMS; }
    uint16_t w[PATH_MAX];
    size_t len = utf8_to_wstr(names[dwIndex], w, PATH_MAX);
    free_list(names, n);
    if (len + 1 > *lpcchName) return ERROR_MORE_DATA;
    memcpy(lpName, w, (len + 1) * 2);
    *lpcchName = (uint32_t)len;
    if (lpcchClass) *lpcchClass = 0;
    return ERROR_SUCCESS;
}

int RegEnumValueW(void *hKey, uint32_t dwIndex, uint16_t *lpValueName, uint32_t *lpcchValueName, void *lpReserved,
                  uint32_t *lpType, unsigned char *lpData, uint32_t *lpcbData)
{
    (void)lpReserved;
    char dir[PATH_MAX], name[PATH_MAX], path[PATH_MAX];
    static __thread unsigned char data[MAXV];
    int rc = key_path(hKey, dir, NULL), n;
    if (rc) return rc;
    char **names = list(dir, 0, &n);
    if ((int)dwIndex >= n) { free_list(names, n); return ERROR_NO_MORE_ITEMS; }
    value_name(names[dwIndex], name);
    snprintf(path, sizeof path, "%s/%s", dir, names[dwIndex]);
    free_list(names, n);
    uint16_t w[PATH_MAX];
    size_t len = utf8_to_wstr(name, w, PATH_MAX);
    if (len + 1 > *lpcchValueName) return ERROR_MORE_DATA;
    memcpy(lpValueName, w, (len + 1) * 2);
    *lpcchValueName = (uint32_t)len;
    uint32_t type = 0;
    long cb = read_value(path, &type, data);
    if (lpType) *lpType = type;
    if (lpcbData) {
        if (lpData && *lpcbData < (uint32_t)cb) { *lpcbData = (uint32_t)cb; return ERROR_MORE_DATA; }
        if (lpData) memcpy(lpData, data, cb);
        *lpcbData = (uint32_t)cb;
    }
    return ERROR_SUCCESS;
}

int RegQueryInfoKeyW(void *hKey, uint16_t *lpClass, uint32_t *lpcClass, void *lpReserved, uint32_t *lpcSubKeys,
                     uint32_t *lpcMaxSubKeyLen, uint32_t *lpcMaxClassLen, uint32_t *lpcValues, uint32_t *lpcMaxValueNameLen,
                     uint32_t *lpcMaxValueLen, uint32_t *lpcbSecurityDescriptor, void *lpftLastWriteTime)
{
    (void)lpReserved; (void)lpftLastWriteTime;
    char dir[PATH_MAX], name[PATH_MAX], path[PATH_MAX];
    static __thread unsigned char data[MAXV];
    int rc = key_path(hKey, dir, NULL), nk, nv;
    if (rc) return rc;
    uint32_t maxk = 0, maxn = 0, maxv = 0, type;
    char **keys = list(dir, 1, &nk);
    for (int i = 0; i < nk; i++) if (strlen(keys[i]) > maxk) maxk = (uint32_t)strlen(keys[i]);
    free_list(keys, nk);
    char **vals = list(dir, 0, &nv);
    for (int i = 0; i < nv; i++) {
        value_name(vals[i], name);
        if (strlen(name) > maxn) maxn = (uint32_t)strlen(name);
        snprintf(path, sizeof path, "%s/%s", dir, vals[i]);
        long cb = read_value(path, &type, data);
        if (cb > (long)maxv) maxv = (uint32_t)cb;
    }
    free_list(vals, nv);
    if (lpClass && lpcClass && *lpcClass) lpClass[0] = 0;
    if (lpcClass) *lpcClass = 0;
    if (lpcSubKeys) *lpcSubKeys = (uint32_t)nk;
    if (lpcMaxSubKeyLen) *lpcMaxSubKeyLen = maxk;
    if (lpcMaxClassLen) *lpcMaxClassLen = 0;
    if (lpcValues) *lpcValues = (uint32_t)nv;
    if (lpcMaxValueNameLen) *lpcMaxValueNameLen = maxn;
    if (lpcMaxValueLen) *lpcMaxValueLen = maxv;
    if (lpcbSecurityDescriptor) *lpcbSecurityDescriptor = 0;
    return ERROR_SUCCESS;
}

/* Arms a one-shot watch: the event is reset now and set at the next change of the key. */
int RegNotifyChangeKeyValue(void *hKey, int bWatchSubtree, uint32_t dwNotifyFilter, void *hEvent, int fAsynchronous)
{
    (void)dwNotifyFilter; (void)fAsynchronous;
    char dir[PATH_MAX];
    int rc = key_path(hKey, dir, NULL);
    if (rc) return rc;
    if (!hEvent || !ResetEvent(hEvent)) return ERROR_INVALID_HANDLE;
    watch_t *w = calloc(1, sizeof *w);
    snprintf(w->path, sizeof w->path, "%s", dir);
    w->subtree = bWatchSubtree != 0;
    w->event = hEvent;
    pthread_mutex_lock(&g_lock);
    w->next = g_watches;
    g_watches = w;
    pthread_mutex_unlock(&g_lock);
    return ERROR_SUCCESS;
}

/* Copies the folder tree src into dst (created if missing). */
static int copy_tree(const char *src, const char *dst)
{
    char s[PATH_MAX], d[PATH_MAX];
    int n, rc = ERROR_SUCCESS;
    mkdir(dst, 0777);
    char **names = list(src, 0, &n);
    for (int i = 0; i < n && !rc; i++) {
        snprintf(s, sizeof s, "%s/%s", src, names[i]);
        snprintf(d, sizeof d, "%s/%s", dst, names[i]);
        FILE *in = fopen(s, "rb"), *out = fopen(d, "wb");
        char buf[8192];
        size_t k;
        while (in && out && (k = fread(buf, 1, sizeof buf, in)) > 0) fwrite(buf, 1, k, out);
        if (!in || !out) rc = ERROR_ACCESS_DENIED;
        if (in) fclose(in);
        if (out) fclose(out);
    }
    free_list(names, n);
    names = list(src, 1, &n);
    for (int i = 0; i < n && !rc; i++) {
        snprintf(s, sizeof s, "%s/%s", src, names[i]);
        snprintf(d, sizeof d, "%s/%s", dst, names[i]);
        rc = copy_tree(s, d);
    }
    free_list(names, n);
    return rc;
}

static void remove_tree(const char *dir)
{
    char p[PATH_MAX];
    int n;
    char **names = list(dir, 0, &n);
    for (int i = 0; i < n; i++) { snprintf(p, sizeof p, "%s/%s", dir, names[i]); unlink(p); }
    free_list(names, n);
    names = list(dir, 1, &n);
    for (int i = 0; i < n; i++) { snprintf(p, sizeof p, "%s/%s", dir, names[i]); remove_tree(p); rmdir(p); }
    free_list(names, n);
}

int RegSaveKeyW(void *hKey, const uint16_t *lpFile, void *sa)
{
    (void)sa;
    char dir[PATH_MAX], file[PATH_MAX];
    struct stat st;
    int rc = key_path(hKey, dir, NULL);
    if (rc) return rc;
    wstr_to_utf8(lpFile, -1, file, sizeof file);
    if (stat(file, &st) == 0) return 183; /* ERROR_ALREADY_EXISTS */
    return copy_tree(dir, file);
}

int RegRestoreKeyW(void *hKey, const uint16_t *lpFile, uint32_t dwFlags)
{
    (void)dwFlags;
    char dir[PATH_MAX], file[PATH_MAX];
    struct stat st;
    uint32_t sam;
    int rc = key_path(hKey, dir, &sam);
    if (rc) return rc;
    if (!(sam & KEY_SET_VALUE)) return ERROR_ACCESS_DENIED;
    wstr_to_utf8(lpFile, -1, file, sizeof file);
    if (stat(file, &st) != 0 || !S_ISDIR(st.st_mode)) return ERROR_FILE_NOT_FOUND;
    remove_tree(dir);
    rc = copy_tree(file, dir);
    notify(dir);
    return rc;
}
