/* Stand-in for the calls of Windows' iphlpapi.dll that this project makes, for running on Linux:
 * GetExtendedTcpTable and GetExtendedUdpTable with the owning process of each IPv4 endpoint
 * (the *_OWNER_PID tables), read from /proc/net/tcp, /proc/net/udp and the sockets in
 * /proc/<pid>/fd. Built as libiphlpapi.so. */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define NO_ERROR 0
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_PARAMETER 87
#define AF_INET_ 2
#define TCP_TABLE_OWNER_PID_ALL 5
#define UDP_TABLE_OWNER_PID 1

typedef struct { unsigned long inode; uint32_t pid; } owner_t;

/* Socket inode to owning pid, from every process's open files. */
static owner_t *owners(int *count)
{
    owner_t *list = NULL;
    int n = 0;
    DIR *proc = opendir("/proc");
    struct dirent *p;
    while (proc && (p = readdir(proc))) {
        if (!isdigit((unsigned char)p->d_name[0])) continue;
        char path[300], link[64];
        snprintf(path, sizeof path, "/proc/%s/fd", p->d_name);
        DIR *fd = opendir(path);
        struct dirent *f;
        while (fd && (f = readdir(fd))) {
            char fpath[600];
            snprintf(fpath, sizeof fpath, "%s/%s", path, f->d_name);
            ssize_t k = readlink(fpath, link, sizeof link - 1);
            if (k <= 0) continue;
            link[k] = 0;
            unsigned long inode;
            if (sscanf(link, "socket:[%lu]", &inode) == 1) {
                list = realloc(list, sizeof(owner_t) * (n + 1));
                list[n].inode = inode;
                list[n].pid = (uint32_t)atoi(p->d_name);
                n++;
            }
        }
        if (fd) closedir(fd);
    }
    if (proc) closedir(proc);
    *count = n;
    return list;
}

/* Fills rows of `words` 32 bit values from a /proc/net table: state, local address and port,
 * remote address and port (network order, as Windows gives them), owning pid. */
static uint32_t table(const char *file, int tcp, void *pTable, uint32_t *pdwSize)
{
    owner_t *own;
    int nown, rows = 0;
    uint32_t words = tcp ? 6 : 3;
    uint32_t *out = NULL;
    char line[512];
    FILE *f = fopen(file, "r");
    own = owners(&nown);
    while (f && fgets(line, sizeof line, f)) {
        unsigned la, lp, ra, rp, st;
        unsigned long inode;
        if (sscanf(line, " %*d: %x:%x %x:%x %x %*x:%*x %*x:%*x %*x %*u %*u %lu", &la, &lp, &ra, &rp, &st, &inode) != 6) continue;
        uint32_t pid = 0;
        for (int i = 0; i < nown; i++) if (own[i].inode == inode) { pid = own[i].pid; break; }
        out = realloc(out, sizeof(uint32_t) * words * (rows + 1));
        uint32_t *r = out + words * rows;
        uint32_t nlp = ((lp & 0xFF) << 8) | ((lp >> 8) & 0xFF), nrp = ((rp & 0xFF) << 8) | ((rp >> 8) & 0xFF);
        if (tcp) { r[0] = st; r[1] = la; r[2] = nlp; r[3] = ra; r[4] = nrp; r[5] = pid; }
        else { r[0] = la; r[1] = nlp; r[2] = pid; }
        rows++;
    }
    if (f) fclose(f);
    free(own);
    uint32_t need = 4 + 4 * words * rows;
    if (!pTable || *pdwSize < need) { *pdwSize = need; free(out); return ERROR_INSUFFICIENT_BUFFER; }
    memcpy(pTable, &rows, 4);
    if (rows) memcpy((char *)pTable + 4, out, 4 * words * rows);
    *pdwSize = need;
    free(out);
    return NO_ERROR;
}

uint32_t GetExtendedTcpTable(void *pTcpTable, uint32_t *pdwSize, int bOrder, uint32_t ulAf, int TableClass, uint32_t Reserved)
{
    (void)bOrder; (void)Reserved;
    if (ulAf != AF_INET_ || TableClass != TCP_TABLE_OWNER_PID_ALL || !pdwSize) return ERROR_INVALID_PARAMETER;
    return table("/proc/net/tcp", 1, pTcpTable, pdwSize);
}

uint32_t GetExtendedUdpTable(void *pUdpTable, uint32_t *pdwSize, int bOrder, uint32_t ulAf, int TableClass, uint32_t Reserved)
{
    (void)bOrder; (void)Reserved;
    if (ulAf != AF_INET_ || TableClass != UDP_TABLE_OWNER_PID || !pdwSize) return ERROR_INVALID_PARAMETER;
    return table("/proc/net/udp", 0, pUdpTable, pdwSize);
}
