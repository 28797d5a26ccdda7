/* Stand-in for the parts of Windows' kernel32.dll that this project calls, for running on Linux:
 * events (used by the registry change notification). Built as libkernel32.so. */
#include <errno.h>
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <time.h>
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
