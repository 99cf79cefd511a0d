/*
 * Stand-in for the five named mutex calls of the Windows kernel (kernel32.dll) that NamedMutex
 * declares, for machines that lack Windows. Each named mutex is a POSIX named semaphore of value 1.
 * Windows conventions are kept: UTF-16 names, a null handle for failure, BOOL as int, and
 * WaitForSingleObject answering 0 when taken, 0x102 on time-out and 0xFFFFFFFF for a bad handle.
 * A mutex is owned by the thread that took it, which may take it again. Beside each mutex's
 * semaphore ("/m" and the name) a second one ("/c" and the name) counts the processes that hold a
 * handle to it; opening and closing run under the global semaphore LOCK_NAME, and a name is gone
 * once the last handle to it in any process is closed. A process that ends without closing its
 * handles leaves the name behind, which Windows would clean up.
 * Built by the tests project as libkernel32.dll.so.
 */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <semaphore.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>

#define MAX_MUTEXES 64
#define MAX_HANDLES 256
#define WAIT_OBJECT_0 0x00000000u
#define WAIT_TIMEOUT 0x00000102u
#define WAIT_FAILED 0xFFFFFFFFu
#define INFINITE 0xFFFFFFFFu
#define LOCK_NAME "/kernel32.mutexes"

typedef struct
{
    char name[256];
    sem_t *sem;
    sem_t *processes;
    int handles;
    pthread_t owner;
    int depth;
} named_mutex;

static named_mutex mutexes[MAX_MUTEXES];
/* Handle n + 1 refers to mutexes[handles[n] - 1]; 0 marks a free slot. */
static int handles[MAX_HANDLES];
static pthread_mutex_t table_lock = PTHREAD_MUTEX_INITIALIZER;
/* Global semaphore of value 1 under which any process opens or closes a name; taken under table_lock. */
static sem_t *global_lock = SEM_FAILED;

uint32_t WaitForSingleObject(void *handle, uint32_t milliseconds);

/* Turns a UTF-16 name into the mutex's POSIX semaphore name: "/m" and no other slash. */
static int semaphore_name(const uint16_t *name, char *out, size_t size)
{
    static const unsigned char lead[] = { 0, 0, 0xC0, 0xE0, 0xF0 };
    size_t length = 2;
    out[0] = '/';
    out[1] = 'm';
    for (; name != NULL && *name != 0; ++name)
    {
        uint32_t c = *name;
        if (c >= 0xD800 && c <= 0xDBFF && name[1] >= 0xDC00 && name[1] <= 0xDFFF)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++name - 0xDC00);
        }
        char bytes[4];
        int n = c < 0x80 ? 1 : c < 0x800 ? 2 : c < 0x10000 ? 3 : 4;
        if (n == 1)
        {
            bytes[0] = c == '/' ? '_' : (char)c;
        }
        else
        {
            for (int i = n - 1; i > 0; --i, c >>= 6)
            {
                bytes[i] = (char)(0x80 | (c & 0x3F));
            }
            bytes[0] = (char)(lead[n] | c);
        }
        if (length + n >= size)
        {
            return 0;
        }
        memcpy(out + length, bytes, n);
        length += n;
    }
    out[length] = '\0';
    return length > 2;
}

/* The name of the semaphore that counts the processes holding the named mutex. */
static void processes_name(const char *sem_name, char *out)
{
    strcpy(out, sem_name);
    out[1] = 'c';
}

static int lock_global(void)
{
    if (global_lock == SEM_FAILED)
    {
        global_lock = sem_open(LOCK_NAME, O_CREAT, 0600, 1);
    }
    if (global_lock == SEM_FAILED)
    {
        return 0;
    }
    while (sem_wait(global_lock) != 0 && errno == EINTR)
    {
    }
    return 1;
}

/* Gives out a handle to the named semaphore, creating it when asked; NULL on failure. */
static void *open_handle(const uint16_t *name, int create)
{
    char sem_name[256];
    if (!semaphore_name(name, sem_name, sizeof sem_name))
    {
        errno = EINVAL;
        return NULL;
    }
    pthread_mutex_lock(&table_lock);
    int index = -1, free_index = -1, slot = -1;
    for (int i = 0; i < MAX_MUTEXES; ++i)
    {
        if (mutexes[i].handles > 0 && strcmp(mutexes[i].name, sem_name) == 0)
        {
            index = i;
        }
        else if (mutexes[i].handles == 0 && free_index < 0)
        {
            free_index = i;
        }
    }
    for (int i = 0; i < MAX_HANDLES && slot < 0; ++i)
    {
        if (handles[i] == 0)
        {
            slot = i;
        }
    }
    if (slot >= 0 && index < 0 && free_index >= 0 && lock_global())
    {
        char count_name[256];
        processes_name(sem_name, count_name);
        sem_t *sem = create ? sem_open(sem_name, O_CREAT, 0600, 1) : sem_open(sem_name, 0);
        sem_t *processes = sem != SEM_FAILED ? sem_open(count_name, O_CREAT, 0600, 0) : SEM_FAILED;
        if (processes != SEM_FAILED)
        {
            sem_post(processes);
            index = free_index;
            snprintf(mutexes[index].name, sizeof mutexes[index].name, "%s", sem_name);
            mutexes[index].sem = sem;
            mutexes[index].processes = processes;
            mutexes[index].depth = 0;
        }
        else if (sem != SEM_FAILED)
        {
            sem_close(sem);
        }
        sem_post(global_lock);
    }
    void *handle = NULL;
    if (slot >= 0 && index >= 0)
    {
        mutexes[index].handles++;
        handles[slot] = index + 1;
        handle = (void *)(intptr_t)(slot + 1);
    }
    pthread_mutex_unlock(&table_lock);
    return handle;
}

/* The mutex a handle refers to, or NULL for a bad handle; called under table_lock. */
static named_mutex *find(void *handle)
{
    intptr_t slot = (intptr_t)handle - 1;
    if (slot < 0 || slot >= MAX_HANDLES || handles[slot] == 0)
    {
        return NULL;
    }
    return &mutexes[handles[slot] - 1];
}

void *CreateMutexW(void *attributes, int initial_owner, const uint16_t *name)
{
    (void)attributes;
    void *handle = open_handle(name, 1);
    if (handle != NULL && initial_owner)
    {
        WaitForSingleObject(handle, INFINITE);
    }
    return handle;
}

void *OpenMutexW(uint32_t desired_access, int inherit_handle, const uint16_t *name)
{
    (void)desired_access;
    (void)inherit_handle;
    return open_handle(name, 0);
}

uint32_t WaitForSingleObject(void *handle, uint32_t milliseconds)
{
    pthread_mutex_lock(&table_lock);
    named_mutex *mutex = find(handle);
    if (mutex != NULL && mutex->depth > 0 && pthread_equal(mutex->owner, pthread_self()))
    {
        mutex->depth++;
        pthread_mutex_unlock(&table_lock);
        return WAIT_OBJECT_0;
    }
    sem_t *sem = mutex != NULL ? mutex->sem : NULL;
    pthread_mutex_unlock(&table_lock);
    if (sem == NULL)
    {
        return WAIT_FAILED;
    }
    int result;
    if (milliseconds == INFINITE)
    {
        while ((result = sem_wait(sem)) != 0 && errno == EINTR)
        {
        }
    }
    else if (milliseconds == 0)
    {
        result = sem_trywait(sem);
    }
    else
    {
        struct timespec until;
        clock_gettime(CLOCK_REALTIME, &until);
        until.tv_sec += milliseconds / 1000;
        until.tv_nsec += (long)(milliseconds % 1000) * 1000000L;
        if (until.tv_nsec >= 1000000000L)
        {
            until.tv_sec++;
            until.tv_nsec -= 1000000000L;
        }
        while ((result = sem_timedwait(sem, &until)) != 0 && errno == EINTR)
        {
        }
    }
    if (result != 0)
    {
        return errno == EAGAIN || errno == ETIMEDOUT ? WAIT_TIMEOUT : WAIT_FAILED;
    }
    pthread_mutex_lock(&table_lock);
    mutex->owner = pthread_self();
    mutex->depth = 1;
    pthread_mutex_unlock(&table_lock);
    return WAIT_OBJECT_0;
}

int ReleaseMutex(void *handle)
{
    pthread_mutex_lock(&table_lock);
    named_mutex *mutex = find(handle);
    int owned = mutex != NULL && mutex->depth > 0 && pthread_equal(mutex->owner, pthread_self());
    if (owned && --mutex->depth == 0)
    {
        sem_post(mutex->sem);
    }
    pthread_mutex_unlock(&table_lock);
    return owned;
}

int CloseHandle(void *handle)
{
    pthread_mutex_lock(&table_lock);
    named_mutex *mutex = find(handle);
    if (mutex != NULL)
    {
        handles[(intptr_t)handle - 1] = 0;
        if (--mutex->handles == 0 && lock_global())
        {
            int others = 0;
            sem_trywait(mutex->processes);
            sem_getvalue(mutex->processes, &others);
            sem_close(mutex->sem);
            sem_close(mutex->processes);
            if (others == 0)
            {
                char count_name[256];
                processes_name(mutex->name, count_name);
                sem_unlink(mutex->name);
                sem_unlink(count_name);
            }
            sem_post(global_lock);
        }
    }
    pthread_mutex_unlock(&table_lock);
    return mutex != NULL;
}
