/* Stand-in for the driver install call of Windows' newdev.dll, for running on Linux. Built as
 * libnewdev.so. DiInstallDriverW "installs" a driver package by copying its INF file into the
 * driver-store folder named by the WL_DRIVER_STORE environment variable; an INF that is not
 * there fails with ERROR_FILE_NOT_FOUND, as the thread error. */
#include <errno.h>
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include "wstr.h"

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define ERROR_ACCESS_DENIED 5

int DiInstallDriverW(void *hwndParent, const uint16_t *InfPath, uint32_t Flags, int *NeedReboot)
{
    char inf[PATH_MAX], dest[PATH_MAX];
    struct stat st;
    wstr_to_utf8(InfPath, -1, inf, sizeof inf);
    if (stat(inf, &st) != 0 || !S_ISREG(st.st_mode)) {
        errno = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    const char *store = getenv("WL_DRIVER_STORE");
    if (!store || !*store || (mkdir(store, 0755) != 0 && errno != EEXIST)) {
        errno = ERROR_PATH_NOT_FOUND;
        return 0;
    }
    const char *name = strrchr(inf, '/');
    snprintf(dest, sizeof dest, "%s/%s", store, name ? name + 1 : inf);
    FILE *in = fopen(inf, "rb"), *out = fopen(dest, "wb");
    int ok = in && out;
    char buf[8192];
    size_t n;
    while (ok && (n = fread(buf, 1, sizeof buf, in)) > 0)
        ok = fwrite(buf, 1, n, out) == n;
    if (in) fclose(in);
    if (out && fclose(out) != 0) ok = 0;
    if (!ok) {
        errno = ERROR_ACCESS_DENIED;
        return 0;
    }
    if (NeedReboot) *NeedReboot = 0;
    return 1;
}
