/* Stand-in for the fieldbus card and its driver library PfbMan32.dll, which exist only for
 * Windows and the card. It keeps what the calls give it and gives it back, and carries data
 * between the cards that one process has open as if they sat on one bus: two cards reach each
 * other while both are online at the same baud rate. A failing call returns 0 and sets errno:
 * 1 bad card handle, 2 bad parameter, 3 no driver loaded or unknown driver, 4 nothing waiting,
 * 5 no answer, 6 wait cancelled. Built into PfbMan32.dll.so by stubs/Stubs.targets. */
#include <errno.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef unsigned char u8;
typedef unsigned short u16;

#pragma pack(push, 1)
typedef struct { u8 crdStatus, crdErrFlags, crdId; } PFB_CARD_STS;
typedef struct { u8 netStnAddr, netBaudRate; u16 netEvtEna, netIntEna; } PFB_NET_CFG;
#pragma pack(pop)

#define MAX_CARDS 64
#define PAGES 256
#define PAGE_SIZE 16384
#define MAX_STN 126

typedef struct {
    unsigned handle;
    char *name;
    u8 *mem;
    u8 home;
    unsigned timeout;
    int online;
    PFB_NET_CFG net;
} CARD;

static const char driver_name[] = "PFBSIM";
static int driver_loaded;
static CARD *cards[MAX_CARDS];
static unsigned next_handle = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Every entry takes the lock first and leaves through ok() or fail(). */
static void enter(void) { pthread_mutex_lock(&lock); }
static int ok(void) { pthread_mutex_unlock(&lock); return 1; }
static int fail(int code) { pthread_mutex_unlock(&lock); errno = code; return 0; }

static CARD *card(unsigned handle)
{
    int i;
    enter();
    for (i = 0; i < MAX_CARDS; i++)
        if (cards[i] && cards[i]->handle == handle) return cards[i];
    return NULL;
}
#define GET(h) CARD *c = card(h); if (!c) return fail(1)

/* Len bytes at page:ofs, or NULL when they run past the page. */
static u8 *at(CARD *c, unsigned page, unsigned ofs, unsigned len)
{
    if (page >= PAGES || ofs > PAGE_SIZE || len > PAGE_SIZE - ofs) return NULL;
    return c->mem + page * PAGE_SIZE + ofs;
}

static int text_out(const char *text, char *buffer, unsigned size, u16 *version, u16 revision)
{
    if (strlen(text) >= size) return fail(2);
    strcpy(buffer, text);
    *version = revision;
    return ok();
}

/* ---- driver ---- */

int PFB_Version(char *buffer, u16 *version, unsigned size)
{
    enter();
    return text_out("PfbMan32 stand-in", buffer, size, version, 0x0100);
}

int PFB_EnumDrivers(unsigned index, char *name, unsigned *len)
{
    enter();
    if (index != 0) return fail(2);
    if (*len < sizeof driver_name) {
        *len = sizeof driver_name;
        return fail(2);
    }
    strcpy(name, driver_name);
    *len = sizeof driver_name - 1;
    return ok();
}

int PFB_LoadDriver(const char *name)
{
    enter();
    if (!name || strcmp(name, driver_name)) return fail(3);
    driver_loaded = 1;
    return ok();
}

int PFB_FreeDriver(void)
{
    enter();
    if (!driver_loaded) return fail(3);
    driver_loaded = 0;
    return ok();
}

int PFB_DriverVersion(char *buffer, u16 *version, unsigned size)
{
    enter();
    if (!driver_loaded) return fail(3);
    return text_out("PFBSIM driver stand-in", buffer, size, version, 0x0100);
}

/* ---- card session ---- */

int PFB_OpenCard(unsigned *handle, const char *name, void *module, unsigned id, u16 share, u16 load)
{
    int i, slot = -1;
    CARD *c;
    enter();
    if (!driver_loaded) return fail(3);
    if (!name || !*name || (id != 47873 && id != 47874)) return fail(2);
    for (i = MAX_CARDS - 1; i >= 0; i--)
        if (!cards[i]) slot = i;
        else if (!strcmp(cards[i]->name, name)) return fail(2);
    if (slot < 0) return fail(2);
    c = calloc(1, sizeof *c);
    c->name = strdup(name);
    c->mem = calloc(PAGES, PAGE_SIZE);
    c->handle = next_handle++;
    cards[slot] = c;
    *handle = c->handle;
    return ok();
}

int PFB_CloseCard(unsigned handle)
{
    int i;
    GET(handle);
    for (i = 0; i < MAX_CARDS; i++)
        if (cards[i] == c) cards[i] = NULL;
    free(c->name);
    free(c->mem);
    free(c);
    return ok();
}

int PFB_GetHomePage(unsigned handle, u8 *page)
{
    GET(handle);
    *page = c->home;
    return ok();
}

int PFB_SetAccessTimeout(unsigned handle, unsigned timeout)
{
    GET(handle);
    c->timeout = timeout;
    return ok();
}

/* ---- set-up and control ---- */

int PFB_GetNetCfg(unsigned handle, PFB_NET_CFG *cfg)
{
    GET(handle);
    *cfg = c->net;
    return ok();
}

int PFB_PutNetCfg(unsigned handle, PFB_NET_CFG *cfg)
{
    GET(handle);
    if (cfg->netStnAddr > MAX_STN) return fail(2);
    c->net = *cfg;
    return ok();
}

int PFB_Command(unsigned handle, const char *command)
{
    GET(handle);
    if (!strcmp(command, "ONLINE")) c->online = 1;
    else if (!strcmp(command, "OFFLINE")) c->online = 0;
    else return fail(2);
    return ok();
}

int PFB_GetCardStatus(unsigned handle, PFB_CARD_STS *sts)
{
    GET(handle);
    sts->crdStatus = c->online ? 0x5A : 0xA5;
    sts->crdErrFlags = 0;
    sts->crdId = 0x02;
    return ok();
}

/* The file's bytes, or (text) its whitespace-separated hex bytes, into memory from page 0. */
static int load_file(unsigned handle, const char *file, int text)
{
    unsigned n = 0, v;
    int good = 1;
    FILE *f;
    GET(handle);
    if (!file || !(f = fopen(file, text ? "r" : "rb"))) return fail(2);
    if (text) {
        while (good && fscanf(f, "%x", &v) == 1)
            if ((good = v < 256 && n < PAGES * PAGE_SIZE)) c->mem[n++] = (u8)v;
        good = good && feof(f);
    } else {
        (void)fread(c->mem, 1, PAGES * PAGE_SIZE, f);
        good = getc(f) == EOF;
    }
    fclose(f);
    return good ? ok() : fail(2);
}

int PFB_Config2bf(unsigned handle, const char *file) { return load_file(handle, file, 0); }
int PFB_ConfigAbf(unsigned handle, const char *file) { return load_file(handle, file, 1); }

int PFB_GetMem(unsigned handle, u8 page, u16 ofs, u16 len, u8 *buf)
{
    u8 *p;
    GET(handle);
    if (!(p = at(c, page, ofs, len))) return fail(2);
    memcpy(buf, p, len);
    return ok();
}

int PFB_PutMem(unsigned handle, u8 page, u16 ofs, u16 len, u8 *buf)
{
    u8 *p;
    GET(handle);
    if (!(p = at(c, page, ofs, len))) return fail(2);
    memcpy(p, buf, len);
    return ok();
}
