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
#include <time.h>

typedef unsigned char u8;
typedef unsigned short u16;

#pragma pack(push, 1)
typedef struct { u8 crdStatus, crdErrFlags, crdId; } PFB_CARD_STS;
typedef struct { u16 ctrTxFrames, ctrRxFrames, ctrNoRsp; } PFB_DIAG_CTRS;
typedef struct { u8 chkLen, chkData[244]; } PFB_DP_CHK_CFG;
typedef struct { u8 diagSts1, diagSts2, diagSts3, diagMasAddr; u16 diagIdent; u8 diagExtLen, diagExtData[238]; } PFB_DP_DIAG_INFO;
typedef struct { u8 parmLen, parmData[244]; } PFB_DP_PARM_DATA;
typedef struct { u16 lay2mCntCfg, lay2mTimeOut; } PFB_L2MSG_CFG;
typedef struct { u8 lay2mState, lay2mStatus, lay2mError, lay2mEvent, lay2mRspStatus, lay2mRxLen; } PFB_L2MSG_STS;
typedef struct { u8 lay2mDstStn, lay2mDstSap, lay2mSrcSap, lay2mFrmCntrl, lay2mTxLen; } PFB_L2MSG_TX;
typedef struct {
    u8 lay2sStn, lay2sSap;
    u16 lay2sCntCfg, lay2sTimeOut;
    u8 lay2sFrmCntrl;
    u16 lay2sRxDataOfs, lay2sTxDataOfs;
    u8 lay2sRxDataPage, lay2sTxDataPage;
} PFB_L2SAP_CFG;
typedef struct { u8 lay2sStn, lay2sSap, lay2sSrcSap, lay2sStatus, lay2sError, lay2sEvent, lay2sSrcStn, lay2sRspStatus, lay2sRxLen; } PFB_L2SAP_STS;
typedef struct { u8 masCntCfg, masRxLen, masTxLen; } PFB_MAS_CFG;
typedef struct { u8 pfbMasCntrlCfg, pfbMasCntrlPage, pfbMasRxPage, pfbMasTxPage; u16 pfbMasMaxIoCycTme, pfbMasMinIoCycTme; } PFB_MAS_GLB_CFG;
typedef struct { u8 masStatus, masError, masEvent, masDiagEvent, masExtErrInfo; } PFB_MAS_STS;
typedef struct {
    u8 mc2CntCfg, mc2State, mc2Status, mc2Error, mc2Event, mc2RspSts, mc2TxLen, mc2RxLen;
    u16 mc2PollTime, mc2PollLimit;
    u8 mc2DstStn;
} PFB_MC2_MASTER_BLK;
typedef struct { u8 mc2CntCfg; u16 mc2PollTime, mc2PollLimit; u8 mc2DstStn; } PFB_MC2_MASTER_CFG;
typedef struct { u8 mc2State, mc2Status, mc2Error, mc2Event, mc2RspSts, mc2RxLen; } PFB_MC2_MASTER_RD;
typedef struct { u8 mc2State, mc2Status, mc2Error, mc2Event, mc2RspSts, mc2TxLen; } PFB_MC2_MASTER_WRT;
typedef struct {
    u8 lay2mState, lay2mStatus, lay2mError, lay2mEvent, lay2mRspStatus, pfbNewSlvAddr;
    u16 pfbSlvProfiID;
    u8 pfbSlvNoAddrChg, pfbRemDataLen;
} PFB_MC2_SETSLV_ADDR;
typedef struct { u8 lay2mCntCfg; u16 lay2mUpdTime, lay2mErrTime; u8 lay2mDstStn, lay2mDstSap, lay2mSrcSap, lay2mFrmCntrl; } PFB_MC2_SLV_CFG;
typedef struct { u8 lay2mState, lay2mStatus, lay2mError, lay2mEvent, lay2mRspStatus, lay2mRxLen; } PFB_MC2_SLV_RD;
typedef struct { u8 netStnAddr, netBaudRate; u16 netEvtEna, netIntEna; } PFB_NET_CFG;
typedef struct { u16 slvCntCfg; u8 slvRxDataLen, slvTxDataLen; } PFB_SLV_CFG;
typedef struct { u16 slvCntCfg; u8 slvStatus, slvError, slvEvent, slvDiagEvent, slvReqRxDataLen, slvReqTxDataLen; } PFB_SLV_STS;
typedef struct { u8 stnActive[16], stnPassive[16], stnChange; } PFB_STN_LST;
#pragma pack(pop)

#define MAX_CARDS 64
#define PAGES 256
#define PAGE_SIZE 16384
#define MAX_STN 126
#define MAX_EVENTS 64
#define DP_LEN 244
#define MAX_MAS 126
#define MAS_ENABLE 0x80
#define MAS_STS_OK 0x80
#define EVT_SCAN_DONE 0x40
#define GLB_ENABLE 0x08
#define GLB_DIS_LED 0x10
#define MSG_BLOCKS 128
#define MC2_SLV_RD_IP 0x38
#define MC2_SLV_RD_OP 0x39
#define MC2_SLV_RD_CFG 0x3B
#define MC2_SLV_RD_DIAG 0x3C
#define SYSTEM_DIAGS 0x7E
#define MASTER_STATUS 0x7F
#define DATA_XFER_LIST 0x80
#define MASTER_C1_STOP 0x40
#define MASTER_C1_CLEAR 0x80
#define MASTER_C1_ON 0xC0

/* The PfbIntEna bits; netEvtEna and netIntEna enable them. */
enum { LAS_CHANGE = 1, BUS_ERROR = 2, DP_MAS_EVENT = 4, DP_SLV_EVENT = 8, LY2M_EVENT = 16, LY2S_EVENT = 32 };

/* Master block N: the DP slave at station N, while masCntCfg has MAS_ENABLE. */
typedef struct {
    PFB_MAS_CFG cfg;
    PFB_DP_PARM_DATA parm;
    PFB_DP_CHK_CFG chk;
    u8 tx[DP_LEN];
    u8 failed, event, diag_event;
} MAS;

/* A layer-2 message block; replied: 0 nothing sent yet, 1 a reply, 2 no answer. */
typedef struct {
    u8 max_rx, max_tx, open, replied;
    PFB_L2MSG_CFG cfg;
    PFB_L2MSG_STS sts;
    PFB_L2MSG_TX info;
    u8 rx[255], tx[255];
} MSG;

/* A layer-2 SAP block: it answers each request with rsp. */
typedef struct {
    u8 max_rx, max_tx, inited, rsp_len;
    PFB_L2SAP_CFG cfg;
    PFB_L2SAP_STS sts;
    u8 rx[255], tx[255], rsp[255];
} SAP;

typedef struct {
    unsigned handle;
    char *name;
    u8 *mem;
    u8 home;
    unsigned timeout;
    int online;
    PFB_NET_CFG net;
    u8 active[16], passive[16], change;
    PFB_DIAG_CTRS ctrs;
    int ctrs_changed;
    u16 events[MAX_EVENTS];
    int nevents;
    unsigned cancels;
    void *ptr;
    u16 hc[16];
    PFB_SLV_CFG slv;
    u8 slv_rx[DP_LEN], slv_tx[DP_LEN];
    PFB_DP_DIAG_INFO diag;
    u8 slv_event, slv_diag_event, slv_error;
    PFB_MAS_GLB_CFG glb;
    u8 scan_done;
    MAS mas[MAX_MAS];
    u16 l2_cntrl;
    MSG msg[MSG_BLOCKS];
    SAP sap[MSG_BLOCKS];
    PFB_MC2_SLV_CFG mc2s_cfg;
    PFB_MC2_SLV_RD mc2s_rd;
    PFB_MC2_MASTER_CFG mc2m_cfg;
    PFB_MC2_MASTER_RD mc2m_rd;
    PFB_MC2_MASTER_WRT mc2m_wrt;
    u8 c1_state;
} CARD;

static const char driver_name[] = "PFBSIM";
static int driver_loaded;
static CARD *cards[MAX_CARDS];
static unsigned next_handle = 1;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t wake = PTHREAD_COND_INITIALIZER;

/* Every entry takes the lock first and leaves through ok() or fail(). */
static void enter(void) { pthread_mutex_lock(&lock); }
static int ok(void) { pthread_mutex_unlock(&lock); return 1; }
static int fail(int code) { pthread_mutex_unlock(&lock); errno = code; return 0; }

static CARD *find(unsigned handle)
{
    int i;
    for (i = 0; i < MAX_CARDS; i++)
        if (cards[i] && cards[i]->handle == handle) return cards[i];
    return NULL;
}

static CARD *card(unsigned handle)
{
    enter();
    return find(handle);
}
#define GET(h) CARD *c = card(h); if (!c) return fail(1)
#define GET_MAS(h, n) GET(h); if ((n) >= MAX_MAS) return fail(2); MAS *b = &c->mas[n]
#define GET_MSG(h, n) GET(h); if ((n) >= MSG_BLOCKS) return fail(2); MSG *b = &c->msg[n]
#define GET_SAP(h, n) GET(h); if ((n) >= MSG_BLOCKS) return fail(2); SAP *b = &c->sap[n]

/* ---- the bus ---- */

static int reach(CARD *a, CARD *b)
{
    return a->online && b->online && a->net.netBaudRate == b->net.netBaudRate;
}

/* The card that c reaches at station stn, or NULL. */
static CARD *station(CARD *c, int stn)
{
    int i;
    for (i = 0; i < MAX_CARDS; i++)
        if (cards[i] && reach(c, cards[i]) && cards[i]->net.netStnAddr == stn) return cards[i];
    return NULL;
}

static void set_bit(u8 *map, int stn) { map[stn >> 3] |= 1 << (stn & 7); }

/* The stations that c reaches, or only its DP slaves, in the TEST_BITLIST layout. */
static void bitmap(CARD *c, u8 *map, int slaves)
{
    int i;
    memset(map, 0, 16);
    for (i = 0; i < MAX_CARDS; i++)
        if (cards[i] && reach(c, cards[i]) && (!slaves || cards[i]->slv.slvCntCfg))
            set_bit(map, cards[i]->net.netStnAddr);
}

/* Queues an event on c when its configuration enables it. */
static void post(CARD *c, u16 event)
{
    if (!((c->net.netEvtEna | c->net.netIntEna) & event) || c->nevents == MAX_EVENTS) return;
    c->events[c->nevents++] = event;
    pthread_cond_broadcast(&wake);
}

/* After a card joins, leaves or moves: every live list that changed is marked and announced. */
static void bus_changed(void)
{
    u8 map[16];
    int i;
    for (i = 0; i < MAX_CARDS; i++) {
        if (!cards[i]) continue;
        bitmap(cards[i], map, 0);
        if (!memcmp(map, cards[i]->active, 16)) continue;
        memcpy(cards[i]->active, map, 16);
        cards[i]->change = 1;
        post(cards[i], LAS_CHANGE);
    }
}

static void count(CARD *c, u16 *counter)
{
    ++*counter;
    c->ctrs_changed = 1;
}

/* A request that c sends to station stn: the card that gets it, or NULL; both sides count it. */
static CARD *request(CARD *c, int stn)
{
    CARD *d = station(c, stn);
    count(c, &c->ctrs.ctrTxFrames);
    if (d) count(d, &d->ctrs.ctrRxFrames);
    return d;
}

/* A request of c that nothing answered: its error flag, the counter and BUS_ERROR. */
static void no_answer(CARD *c, u8 *error)
{
    *error = 1;
    count(c, &c->ctrs.ctrNoRsp);
    post(c, BUS_ERROR);
}

/* The DP slave that master block n of m addresses; a missing one marks the block failed. */
static CARD *slave_of(CARD *m, int n)
{
    CARD *s;
    if (!(m->mas[n].cfg.masCntCfg & MAS_ENABLE)) return NULL;
    if ((s = station(m, n)) && s->slv.slvCntCfg) return s;
    m->mas[n].failed = 1;
    return NULL;
}

/* The master block that addresses DP slave s, and its card in *m; lengths that differ from the
 * slave's own set its error. */
static MAS *master_of(CARD *s, CARD **m)
{
    int i, n = s->net.netStnAddr;
    MAS *b;
    if (!s->slv.slvCntCfg || n >= MAX_MAS) return NULL;
    for (i = 0; i < MAX_CARDS; i++) {
        if (!cards[i] || !reach(s, cards[i]) || !(cards[i]->mas[n].cfg.masCntCfg & MAS_ENABLE)) continue;
        b = &cards[i]->mas[n];
        if (b->cfg.masTxLen != s->slv.slvRxDataLen || b->cfg.masRxLen != s->slv.slvTxDataLen) s->slv_error = 1;
        if (m) *m = cards[i];
        return b;
    }
    return NULL;
}

enum { READ, WRITE, TOGGLE };

/* Len bytes at ofs of a data area of size bytes, to or from buf. */
static int area_io(u8 *area, unsigned size, unsigned ofs, unsigned len, void *buf, int write)
{
    if (ofs > size || len > size - ofs) return fail(2);
    if (write) memcpy(area + ofs, buf, len);
    else memcpy(buf, area + ofs, len);
    return ok();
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
    c->c1_state = MASTER_C1_STOP;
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
    bus_changed();
    pthread_cond_broadcast(&wake);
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
    bus_changed();
    return ok();
}

int PFB_Command(unsigned handle, const char *command)
{
    GET(handle);
    if (!strcmp(command, "ONLINE")) c->online = 1;
    else if (!strcmp(command, "OFFLINE")) c->online = 0;
    else return fail(2);
    bus_changed();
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

/* ---- card memory ---- */

static int mem_io(unsigned handle, unsigned page, unsigned ofs, void *buf, unsigned len, int write)
{
    GET(handle);
    if (page >= PAGES) return fail(2);
    return area_io(c->mem + page * PAGE_SIZE, PAGE_SIZE, ofs, len, buf, write);
}

static int bit_io(unsigned handle, unsigned page, unsigned ofs, unsigned bit, u8 *value, int op)
{
    u8 *p;
    GET(handle);
    if (bit > 7 || page >= PAGES || ofs >= PAGE_SIZE) return fail(2);
    p = c->mem + page * PAGE_SIZE + ofs;
    if (op == READ) *value = *p >> bit & 1;
    else if (op == TOGGLE || !*value != !(*p >> bit & 1)) *p ^= 1 << bit;
    return ok();
}

/* The home page, for the calls that do not name one; a bad handle fails in the call itself. */
static unsigned home(unsigned handle)
{
    CARD *c = card(handle);
    unsigned page = c ? c->home : 0;
    ok();
    return page;
}

int PFB_GetMem(unsigned h, u8 page, u16 ofs, u16 len, u8 *buf) { return mem_io(h, page, ofs, buf, len, READ); }
int PFB_PutMem(unsigned h, u8 page, u16 ofs, u16 len, u8 *buf) { return mem_io(h, page, ofs, buf, len, WRITE); }

int PFB_PageReadbyte(unsigned h, unsigned ofs, u8 *buf, u8 page) { return mem_io(h, page, ofs, buf, 1, READ); }
int PFB_PageWritebyte(unsigned h, unsigned ofs, u8 data, u8 page) { return mem_io(h, page, ofs, &data, 1, WRITE); }
int PFB_PageReadBlock(unsigned h, unsigned ofs, u8 *block, unsigned size, u8 page) { return mem_io(h, page, ofs, block, size, READ); }
int PFB_PageWriteBlock(unsigned h, unsigned ofs, u8 *block, unsigned size, u8 page) { return mem_io(h, page, ofs, block, size, WRITE); }
int PFB_PageReadBit(unsigned h, unsigned ofs, unsigned bit, u8 *buf, u8 page) { return bit_io(h, page, ofs, bit, buf, READ); }
int PFB_PageWriteBit(unsigned h, unsigned ofs, unsigned bit, u8 data, u8 page) { return bit_io(h, page, ofs, bit, &data, WRITE); }
int PFB_PageToggleBit(unsigned h, unsigned ofs, unsigned bit, u8 page) { return bit_io(h, page, ofs, bit, NULL, TOGGLE); }

int PFB_PageReauint(unsigned h, unsigned ofs, u16 *buf, u8 page)
{
    u8 b[2];
    if (!mem_io(h, page, ofs, b, 2, READ)) return 0;
    *buf = (u16)(b[0] | b[1] << 8);
    return 1;
}

int PFB_PageWriteushort(unsigned h, unsigned ofs, u16 data, u8 page)
{
    u8 b[2] = { (u8)data, (u8)(data >> 8) };
    return mem_io(h, page, ofs, b, 2, WRITE);
}

int PFB_Readbyte(unsigned h, unsigned ofs, u8 *buf) { return PFB_PageReadbyte(h, ofs, buf, home(h)); }
int PFB_Writebyte(unsigned h, unsigned ofs, u8 data) { return PFB_PageWritebyte(h, ofs, data, home(h)); }
int PFB_Reauint(unsigned h, unsigned ofs, u16 *buf) { return PFB_PageReauint(h, ofs, buf, home(h)); }
int PFB_Writeushort(unsigned h, unsigned ofs, u16 data) { return PFB_PageWriteushort(h, ofs, data, home(h)); }
int PFB_ReadBlock(unsigned h, unsigned ofs, u8 *block, unsigned size) { return PFB_PageReadBlock(h, ofs, block, size, home(h)); }
int PFB_WriteBlock(unsigned h, unsigned ofs, u8 *block, unsigned size) { return PFB_PageWriteBlock(h, ofs, block, size, home(h)); }
int PFB_ReadBit(unsigned h, unsigned ofs, unsigned bit, u8 *buf) { return PFB_PageReadBit(h, ofs, bit, buf, home(h)); }
int PFB_WriteBit(unsigned h, unsigned ofs, unsigned bit, u8 data) { return PFB_PageWriteBit(h, ofs, bit, data, home(h)); }
int PFB_ToggleBit(unsigned h, unsigned ofs, unsigned bit) { return PFB_PageToggleBit(h, ofs, bit, home(h)); }

int PFB_GetCardPtr(unsigned handle, void **ptr)
{
    GET(handle);
    *ptr = c->ptr = c->mem + c->home * PAGE_SIZE;
    return ok();
}

int PFB_FreeCardPtr(unsigned handle, void *ptr)
{
    GET(handle);
    if (!ptr || ptr != c->ptr) return fail(2);
    c->ptr = NULL;
    return ok();
}

static int hc_io(unsigned handle, u16 signal, u16 *value, int write)
{
    GET(handle);
    if (signal >= 16) return fail(2);
    if (write) c->hc[signal] = *value;
    else *value = c->hc[signal];
    return ok();
}

int PFB_ReadHC(unsigned h, u16 signal, u16 *buf) { return hc_io(h, signal, buf, READ); }
int PFB_WriteHC(unsigned h, u16 signal, u16 data) { return hc_io(h, signal, &data, WRITE); }

/* ---- live list ---- */

int PFB_GetStationList(unsigned handle, PFB_STN_LST *list)
{
    GET(handle);
    memcpy(list->stnActive, c->active, 16);
    memcpy(list->stnPassive, c->passive, 16);
    list->stnChange = (u8)c->change;
    return ok();
}

int PFB_AckStnChange(unsigned handle)
{
    GET(handle);
    c->change = 0;
    return ok();
}

int PFB_UpdatePassiveStn(unsigned handle)
{
    GET(handle);
    bitmap(c, c->passive, 1);
    return ok();
}

/* ---- bus counters ---- */

int PFB_GetDiagCounters(unsigned handle, PFB_DIAG_CTRS *ctrs)
{
    GET(handle);
    *ctrs = c->ctrs;
    c->ctrs_changed = 0;
    return ok();
}

int PFB_InitCounters(unsigned handle)
{
    GET(handle);
    if (c->ctrs.ctrTxFrames || c->ctrs.ctrRxFrames || c->ctrs.ctrNoRsp) c->ctrs_changed = 1;
    memset(&c->ctrs, 0, sizeof c->ctrs);
    return ok();
}

int PFB_GetCountersSts(unsigned handle, u8 *sts)
{
    GET(handle);
    *sts = (u8)c->ctrs_changed;
    return ok();
}

/* ---- events and interrupts ---- */

int PFB_GetEvent(unsigned handle, u16 *event, int *more)
{
    GET(handle);
    if (!c->nevents) return fail(4);
    *event = c->events[0];
    memmove(c->events, c->events + 1, --c->nevents * sizeof *c->events);
    *more = c->nevents > 0;
    return ok();
}

static int irq_queued(CARD *c)
{
    int i;
    for (i = 0; i < c->nevents; i++)
        if (c->events[i] & c->net.netIntEna) return 1;
    return 0;
}

int PFB_WaitIrq(unsigned handle)
{
    struct timespec end;
    unsigned cancels;
    GET(handle);
    cancels = c->cancels;
    clock_gettime(CLOCK_REALTIME, &end);
    end.tv_sec += c->timeout / 1000;
    end.tv_nsec += c->timeout % 1000 * 1000000L;
    if (end.tv_nsec >= 1000000000L) {
        end.tv_sec++;
        end.tv_nsec -= 1000000000L;
    }
    while (!irq_queued(c)) {
        if (c->cancels != cancels) return fail(6);
        if (!c->timeout) pthread_cond_wait(&wake, &lock);
        else if (pthread_cond_timedwait(&wake, &lock, &end)) return fail(5);
        if (!(c = find(handle))) return fail(1);
    }
    return ok();
}

int PFB_CancelWaitIrq(unsigned handle)
{
    GET(handle);
    c->cancels++;
    pthread_cond_broadcast(&wake);
    return ok();
}

/* ---- DP slave ---- */

int PFB_GetSlvCfg(unsigned handle, PFB_SLV_CFG *cfg)
{
    GET(handle);
    *cfg = c->slv;
    return ok();
}

int PFB_PutSlvCfg(unsigned handle, PFB_SLV_CFG cfg)
{
    GET(handle);
    if (cfg.slvRxDataLen > DP_LEN || cfg.slvTxDataLen > DP_LEN) return fail(2);
    c->slv = cfg;
    return ok();
}

int PFB_PutSlvCntCfg(unsigned handle, u16 cntcfg)
{
    GET(handle);
    c->slv.slvCntCfg = cntcfg;
    return ok();
}

int PFB_GetSlvStatus(unsigned handle, PFB_SLV_STS *sts)
{
    MAS *b;
    GET(handle);
    b = master_of(c, NULL);
    sts->slvCntCfg = c->slv.slvCntCfg;
    sts->slvStatus = b != NULL;
    sts->slvError = c->slv_error;
    sts->slvEvent = c->slv_event;
    sts->slvDiagEvent = c->slv_diag_event;
    sts->slvReqRxDataLen = b ? b->cfg.masTxLen : 0;
    sts->slvReqTxDataLen = b ? b->cfg.masRxLen : 0;
    return ok();
}

int PFB_GetSlvDiagInfo(unsigned handle, PFB_DP_DIAG_INFO *diag)
{
    GET(handle);
    *diag = c->diag;
    return ok();
}

int PFB_PutSlvDiagInfo(unsigned handle, PFB_DP_DIAG_INFO diag)
{
    CARD *m;
    MAS *b;
    GET(handle);
    if (diag.diagExtLen > sizeof diag.diagExtData) return fail(2);
    c->diag = diag;
    if ((b = master_of(c, &m))) {
        b->diag_event = 1;
        post(m, DP_MAS_EVENT);
    }
    return ok();
}

int PFB_GetSlvParmData(unsigned handle, PFB_DP_PARM_DATA *parm)
{
    MAS *b;
    GET(handle);
    b = master_of(c, NULL);
    if (b) *parm = b->parm;
    else memset(parm, 0, sizeof *parm);
    return ok();
}

int PFB_GetSlvCfgChk(unsigned handle, PFB_DP_CHK_CFG *chk)
{
    MAS *b;
    GET(handle);
    b = master_of(c, NULL);
    if (b) *chk = b->chk;
    else memset(chk, 0, sizeof *chk);
    return ok();
}

int PFB_GetSlvRxData(unsigned handle, u8 ofs, u8 len, u8 *buf)
{
    GET(handle);
    return area_io(c->slv_rx, c->slv.slvRxDataLen, ofs, len, buf, READ);
}

int PFB_GetSlvTxData(unsigned handle, u8 ofs, u8 len, u8 *buf)
{
    GET(handle);
    return area_io(c->slv_tx, c->slv.slvTxDataLen, ofs, len, buf, READ);
}

int PFB_PutSlvTxData(unsigned handle, u8 ofs, u8 len, u8 *buf)
{
    CARD *m;
    MAS *b;
    GET(handle);
    if (ofs + len <= c->slv.slvTxDataLen && memcmp(c->slv_tx + ofs, buf, len) && (b = master_of(c, &m))) {
        b->event = 1;
        post(m, DP_MAS_EVENT);
    }
    return area_io(c->slv_tx, c->slv.slvTxDataLen, ofs, len, buf, WRITE);
}

int PFB_AckSlvEvent(unsigned handle) { GET(handle); c->slv_event = 0; return ok(); }
int PFB_AckSlvDiagEvent(unsigned handle) { GET(handle); c->slv_diag_event = 0; return ok(); }
int PFB_AckSlvError(unsigned handle) { GET(handle); c->slv_error = 0; return ok(); }

/* ---- DP master ---- */

int PFB_GetMasGlbCfg(unsigned handle, PFB_MAS_GLB_CFG *cfg)
{
    GET(handle);
    *cfg = c->glb;
    return ok();
}

int PFB_PutMasGlbCfg(unsigned handle, PFB_MAS_GLB_CFG *cfg)
{
    GET(handle);
    c->glb = *cfg;
    return ok();
}

int PFB_PutMasGlbCntrlCfg(unsigned handle, u8 cntrl)
{
    GET(handle);
    c->glb.pfbMasCntrlCfg = cntrl;
    return ok();
}

int PFB_GetMasPage(unsigned handle, u8 *page)
{
    GET(handle);
    *page = c->glb.pfbMasCntrlPage;
    return ok();
}

/* The enabled blocks whose slave does not answer. */
static int failing(CARD *c)
{
    int n, missing = 0;
    for (n = 0; n < MAX_MAS; n++)
        if (c->mas[n].cfg.masCntCfg & MAS_ENABLE && !slave_of(c, n)) missing++;
    return missing;
}

int PFB_GetMasGlbSts(unsigned handle, u8 *sts)
{
    GET(handle);
    *sts = (failing(c) ? 0 : MAS_STS_OK) | (c->scan_done ? EVT_SCAN_DONE : 0);
    return ok();
}

int PFB_GetMasStatusTable(unsigned handle, u16 *count)
{
    GET(handle);
    *count = (u16)failing(c);
    return ok();
}

int PFB_AckMasGlbEvent(unsigned handle) { GET(handle); c->scan_done = 0; return ok(); }

int PFB_GetMasCfg(unsigned handle, u8 blk, PFB_MAS_CFG *cfg)
{
    GET_MAS(handle, blk);
    *cfg = b->cfg;
    return ok();
}

int PFB_PutMasCfg(unsigned handle, u8 blk, PFB_MAS_CFG *cfg)
{
    GET_MAS(handle, blk);
    if (cfg->masRxLen > DP_LEN || cfg->masTxLen > DP_LEN) return fail(2);
    b->cfg = *cfg;
    return ok();
}

int PFB_GetMasCntCfg(unsigned handle, u8 blk, u8 *cntcfg)
{
    GET_MAS(handle, blk);
    *cntcfg = b->cfg.masCntCfg;
    return ok();
}

int PFB_PutMasCntCfg(unsigned handle, u8 blk, u8 cntcfg)
{
    GET_MAS(handle, blk);
    b->cfg.masCntCfg = cntcfg;
    return ok();
}

int PFB_GetMasSts(unsigned handle, u8 blk, PFB_MAS_STS *sts)
{
    GET_MAS(handle, blk);
    sts->masStatus = slave_of(c, blk) ? MAS_STS_OK : 0;
    sts->masError = b->failed;
    sts->masEvent = b->event;
    sts->masDiagEvent = b->diag_event;
    sts->masExtErrInfo = 0;
    return ok();
}

int PFB_GetMasDiagInfo(unsigned handle, u8 blk, PFB_DP_DIAG_INFO *diag)
{
    CARD *s;
    GET(handle);
    if (blk >= MAX_MAS) return fail(2);
    if (!(s = slave_of(c, blk))) return fail(5);
    *diag = s->diag;
    diag->diagMasAddr = c->net.netStnAddr;
    s->slv_diag_event = 1;
    return ok();
}

int PFB_GetMasParmData(unsigned handle, u8 blk, PFB_DP_PARM_DATA *parm)
{
    GET_MAS(handle, blk);
    *parm = b->parm;
    return ok();
}

int PFB_PutMasParmData(unsigned handle, u8 blk, PFB_DP_PARM_DATA *parm)
{
    GET_MAS(handle, blk);
    if (parm->parmLen > DP_LEN) return fail(2);
    b->parm = *parm;
    return ok();
}

int PFB_GetMasCfgChk(unsigned handle, u8 blk, PFB_DP_CHK_CFG *chk)
{
    GET_MAS(handle, blk);
    *chk = b->chk;
    return ok();
}

int PFB_PutMasCfgChk(unsigned handle, u8 blk, PFB_DP_CHK_CFG *chk)
{
    GET_MAS(handle, blk);
    if (chk->chkLen > DP_LEN) return fail(2);
    b->chk = *chk;
    return ok();
}

int PFB_GetMasRxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    CARD *s;
    GET_MAS(handle, blk);
    if (ofs + len > b->cfg.masRxLen) return fail(2);
    if (!(s = slave_of(c, blk))) return fail(5);
    c->scan_done = 1;
    return area_io(s->slv_tx, DP_LEN, ofs, len, buf, READ);
}

int PFB_GetMasTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_MAS(handle, blk);
    return area_io(b->tx, b->cfg.masTxLen, ofs, len, buf, READ);
}

int PFB_PutMasTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    CARD *s;
    GET_MAS(handle, blk);
    if (ofs + len > b->cfg.masTxLen) return fail(2);
    memcpy(b->tx + ofs, buf, len);
    if (!(s = slave_of(c, blk))) return fail(5);
    memcpy(s->slv_rx + ofs, buf, len);
    s->slv_event = 1;
    post(s, DP_SLV_EVENT);
    c->scan_done = 1;
    return ok();
}

int PFB_AckMasEvent(unsigned handle, u8 blk) { GET_MAS(handle, blk); b->event = 0; return ok(); }
int PFB_AckMasDiagEvent(unsigned handle, u8 blk) { GET_MAS(handle, blk); b->diag_event = 0; return ok(); }
int PFB_AckMasError(unsigned handle, u8 blk) { GET_MAS(handle, blk); b->failed = 0; return ok(); }

/* ---- layer-2 messages ---- */

static int l2_init(unsigned handle, int dis_led)
{
    GET(handle);
    c->l2_cntrl = GLB_ENABLE | (dis_led ? GLB_DIS_LED : 0);
    return ok();
}

int PFB_InitL2MsgGlb(unsigned handle, int dis_led) { return l2_init(handle, dis_led); }
int PFB_InitL2SapGlb(unsigned handle, int dis_led) { return l2_init(handle, dis_led); }

int PFB_GetL2GlbCntrl(unsigned handle, u16 *cntrl)
{
    GET(handle);
    *cntrl = c->l2_cntrl;
    return ok();
}

int PFB_GetL2GlbSts(unsigned handle, u16 *sts)
{
    int i;
    GET(handle);
    *sts = 0;
    for (i = 0; i < MSG_BLOCKS; i++) {
        if (c->msg[i].sts.lay2mEvent) *sts |= LY2M_EVENT;
        if (c->sap[i].sts.lay2sEvent) *sts |= LY2S_EVENT;
    }
    return ok();
}

int PFB_InitL2MsgBlk(unsigned handle, u8 blk, u8 max_rx, u8 max_tx)
{
    GET_MSG(handle, blk);
    b->max_rx = max_rx;
    b->max_tx = max_tx;
    return ok();
}

int PFB_GetL2MsgMaxRxTxLen(unsigned handle, u8 blk, u8 *max_rx, u8 *max_tx)
{
    GET_MSG(handle, blk);
    *max_rx = b->max_rx;
    *max_tx = b->max_tx;
    return ok();
}

int PFB_GetL2MsgCfg(unsigned handle, u8 blk, PFB_L2MSG_CFG *cfg)
{
    GET_MSG(handle, blk);
    *cfg = b->cfg;
    return ok();
}

int PFB_PutL2MsgCfg(unsigned handle, u8 blk, PFB_L2MSG_CFG cfg)
{
    GET_MSG(handle, blk);
    b->cfg = cfg;
    return ok();
}

static PFB_L2MSG_STS *msg_sts(MSG *b)
{
    b->sts.lay2mState = !b->open ? 0 : b->sts.lay2mEvent ? 2 : 1;
    return &b->sts;
}

int PFB_GetL2MsgSts(unsigned handle, u8 blk, PFB_L2MSG_STS *sts)
{
    GET_MSG(handle, blk);
    *sts = *msg_sts(b);
    return ok();
}

int PFB_GetL2MsgState(unsigned handle, u8 blk, u8 *state)
{
    GET_MSG(handle, blk);
    *state = msg_sts(b)->lay2mState;
    return ok();
}

static int open_msg(unsigned handle, u8 blk, int open)
{
    GET_MSG(handle, blk);
    b->open = (u8)open;
    return ok();
}

int PFB_OpenL2MsgBlk(unsigned handle, u8 blk) { return open_msg(handle, blk, 1); }
int PFB_CloseL2MsgBlk(unsigned handle, u8 blk) { return open_msg(handle, blk, 0); }

/* Carries the header's TxLen bytes of data from block b of c to the SAP that the header names;
 * the SAP's response becomes b's reply. */
static int send_msg(CARD *c, MSG *b, const PFB_L2MSG_TX *hdr, const u8 *data)
{
    CARD *d;
    SAP *s = NULL;
    int i;
    if (!b->open || hdr->lay2mTxLen > b->max_tx) return fail(2);
    if ((d = request(c, hdr->lay2mDstStn)))
        for (i = 0; i < MSG_BLOCKS && !s; i++)
            if (d->sap[i].inited && d->sap[i].cfg.lay2sSap == hdr->lay2mDstSap) s = &d->sap[i];
    if (s && hdr->lay2mTxLen > s->max_rx) {
        s->sts.lay2sError = 1;
        s = NULL;
    }
    if (!s) {
        b->replied = 2;
        no_answer(c, &b->sts.lay2mError);
        return ok();
    }
    memcpy(s->rx, data, hdr->lay2mTxLen);
    s->sts.lay2sStn = s->cfg.lay2sStn;
    s->sts.lay2sSap = s->cfg.lay2sSap;
    s->sts.lay2sSrcStn = c->net.netStnAddr;
    s->sts.lay2sSrcSap = hdr->lay2mSrcSap;
    s->sts.lay2sRxLen = hdr->lay2mTxLen;
    s->sts.lay2sEvent = 1;
    post(d, LY2S_EVENT);
    b->sts.lay2mRxLen = s->rsp_len < b->max_rx ? s->rsp_len : b->max_rx;
    memcpy(b->rx, s->rsp, b->sts.lay2mRxLen);
    b->sts.lay2mError = 0;
    b->sts.lay2mEvent = 1;
    b->replied = 1;
    post(c, LY2M_EVENT);
    return ok();
}

int PFB_SendL2Msg(unsigned handle, u8 blk, PFB_L2MSG_TX hdr, u8 *data)
{
    GET_MSG(handle, blk);
    return send_msg(c, b, &hdr, data);
}

int PFB_TrigL2Msg(unsigned handle, u8 blk, PFB_L2MSG_TX *hdr)
{
    GET_MSG(handle, blk);
    return send_msg(c, b, hdr, b->tx);
}

int PFB_PutL2MsgInfo(unsigned handle, u8 blk, PFB_L2MSG_TX hdr)
{
    GET_MSG(handle, blk);
    b->info = hdr;
    return ok();
}

int PFB_ActivateL2Msg(unsigned handle, u8 blk)
{
    GET_MSG(handle, blk);
    return send_msg(c, b, &b->info, b->tx);
}

int PFB_GetL2MsgReply(unsigned handle, u8 blk, PFB_L2MSG_STS *sts, u8 *rx, unsigned timeout)
{
    GET_MSG(handle, blk);
    if (!b->replied) return fail(4);
    *sts = *msg_sts(b);
    if (b->replied == 2) return fail(5);
    memcpy(rx, b->rx, b->sts.lay2mRxLen);
    return ok();
}

int PFB_SendL2MsgWaitForReply(unsigned handle, u8 blk, PFB_L2MSG_TX hdr, u8 *tx, PFB_L2MSG_STS *sts, u8 *rx, unsigned timeout)
{
    return PFB_SendL2Msg(handle, blk, hdr, tx) && PFB_GetL2MsgReply(handle, blk, sts, rx, timeout);
}

int PFB_GetL2MsgRxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_MSG(handle, blk);
    return area_io(b->rx, b->max_rx, ofs, len, buf, READ);
}

int PFB_GetL2MsgTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_MSG(handle, blk);
    return area_io(b->tx, b->max_tx, ofs, len, buf, READ);
}

int PFB_PutL2MsgTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_MSG(handle, blk);
    return area_io(b->tx, b->max_tx, ofs, len, buf, WRITE);
}

int PFB_AckL2MsgEvent(unsigned handle, u8 blk) { GET_MSG(handle, blk); b->sts.lay2mEvent = 0; return ok(); }

/* ---- layer-2 SAPs ---- */

int PFB_InitL2SapBlk(unsigned handle, u8 blk, u8 max_rx, u8 max_tx)
{
    GET_SAP(handle, blk);
    b->max_rx = max_rx;
    b->max_tx = max_tx;
    b->inited = 1;
    return ok();
}

int PFB_GetL2SapMaxRxTxLen(unsigned handle, u8 blk, u8 *max_rx, u8 *max_tx)
{
    GET_SAP(handle, blk);
    *max_rx = b->max_rx;
    *max_tx = b->max_tx;
    return ok();
}

int PFB_GetL2SapType(unsigned handle, u8 blk, u8 *type)
{
    GET_SAP(handle, blk);
    *type = !b->inited ? 0 : b->max_tx ? 2 : 1;
    return ok();
}

int PFB_GetL2SapCfg(unsigned handle, u8 blk, PFB_L2SAP_CFG *cfg)
{
    GET_SAP(handle, blk);
    *cfg = b->cfg;
    return ok();
}

int PFB_PutL2SapCfg(unsigned handle, u8 blk, PFB_L2SAP_CFG cfg)
{
    GET_SAP(handle, blk);
    b->cfg = cfg;
    return ok();
}

int PFB_PutL2SapCntCfg(unsigned handle, u8 blk, u16 cntcfg)
{
    GET_SAP(handle, blk);
    b->cfg.lay2sCntCfg = cntcfg;
    return ok();
}

int PFB_GetL2SapSts(unsigned handle, u8 blk, PFB_L2SAP_STS *sts)
{
    GET_SAP(handle, blk);
    *sts = b->sts;
    return ok();
}

static int respond(SAP *b, const u8 *data, unsigned len)
{
    if (len > b->max_tx) return fail(2);
    memcpy(b->rsp, data, len);
    b->rsp_len = (u8)len;
    return ok();
}

int PFB_PutL2SapResponse(unsigned handle, u8 blk, u8 len, u8 *data)
{
    GET_SAP(handle, blk);
    return respond(b, data, len);
}

int PFB_ActivateL2SapAcyclic(unsigned handle, u8 blk, u8 len)
{
    GET_SAP(handle, blk);
    return respond(b, b->tx, len);
}

int PFB_GetL2SapRequest(unsigned handle, u8 blk, PFB_L2SAP_STS *sts, u8 *rx)
{
    GET_SAP(handle, blk);
    if (!b->sts.lay2sEvent) return fail(4);
    *sts = b->sts;
    memcpy(rx, b->rx, b->sts.lay2sRxLen);
    return ok();
}

int PFB_GetL2SapRxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_SAP(handle, blk);
    return area_io(b->rx, b->max_rx, ofs, len, buf, READ);
}

int PFB_GetL2SapTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_SAP(handle, blk);
    return area_io(b->tx, b->max_tx, ofs, len, buf, READ);
}

int PFB_PutL2SapTxData(unsigned handle, u8 blk, u8 ofs, u8 len, u8 *buf)
{
    GET_SAP(handle, blk);
    return area_io(b->tx, b->max_tx, ofs, len, buf, WRITE);
}

int PFB_AckL2SapEvent(unsigned handle, u8 blk) { GET_SAP(handle, blk); b->sts.lay2sEvent = 0; return ok(); }
int PFB_AckL2SapError(unsigned handle, u8 blk) { GET_SAP(handle, blk); b->sts.lay2sError = 0; return ok(); }

/* ---- class-2 slave access ---- */

int PFB_PutMC2SlaveCfg(unsigned handle, PFB_MC2_SLV_CFG cfg)
{
    GET(handle);
    c->mc2s_cfg = cfg;
    return ok();
}

int PFB_GetMC2SlaveCfg(unsigned handle, PFB_MC2_SLV_CFG *cfg, u8 *slaves)
{
    GET(handle);
    *cfg = c->mc2s_cfg;
    bitmap(c, slaves, 1);
    return ok();
}

/* The DP slave at station stn that a class-2 request of c reaches, or NULL after no_answer. */
static CARD *mc2_slave(CARD *c, int stn)
{
    CARD *s = request(c, stn);
    if (s && s->slv.slvCntCfg) return s;
    no_answer(c, &c->mc2s_rd.lay2mError);
    return NULL;
}

int PFB_GetMC2SlaveRd(unsigned handle, u8 dst, u8 area, PFB_MC2_SLV_RD *rd, u8 *rx)
{
    CARD *s;
    MAS *b;
    unsigned len = 0;
    GET(handle);
    if (area != MC2_SLV_RD_IP && area != MC2_SLV_RD_OP && area != MC2_SLV_RD_CFG && area != MC2_SLV_RD_DIAG) return fail(2);
    if (!(s = mc2_slave(c, dst))) {
        *rd = c->mc2s_rd;
        return fail(5);
    }
    if (area == MC2_SLV_RD_IP) memcpy(rx, s->slv_tx, len = s->slv.slvTxDataLen);
    else if (area == MC2_SLV_RD_OP) memcpy(rx, s->slv_rx, len = s->slv.slvRxDataLen);
    else if (area == MC2_SLV_RD_CFG) {
        if ((b = master_of(s, NULL))) memcpy(rx, b->chk.chkData, len = b->chk.chkLen);
    } else {
        memcpy(rx, &s->diag, 6);
        memcpy(rx + 6, s->diag.diagExtData, s->diag.diagExtLen);
        len = 6 + s->diag.diagExtLen;
    }
    c->mc2s_rd.lay2mRxLen = (u8)len;
    c->mc2s_rd.lay2mEvent = 1;
    *rd = c->mc2s_rd;
    return ok();
}

int PFB_SetMC2SlaveAddr(unsigned handle, u8 dst, u8 area, PFB_MC2_SETSLV_ADDR addr, u8 *tx)
{
    CARD *s;
    GET(handle);
    if (addr.pfbNewSlvAddr > MAX_STN) return fail(2);
    if (!(s = mc2_slave(c, dst))) return fail(5);
    if (addr.pfbSlvProfiID != s->diag.diagIdent) return fail(2);
    s->net.netStnAddr = addr.pfbNewSlvAddr;
    bus_changed();
    return ok();
}

int PFB_AckMC2SlaveError(unsigned handle) { GET(handle); c->mc2s_rd.lay2mError = 0; return ok(); }
int PFB_AckMC2SlaveEvent(unsigned handle) { GET(handle); c->mc2s_rd.lay2mEvent = 0; return ok(); }

/* ---- class-2 master access ---- */

int PFB_PutMC2MasterCfg(unsigned handle, PFB_MC2_MASTER_CFG cfg)
{
    GET(handle);
    c->mc2m_cfg = cfg;
    return ok();
}

int PFB_GetMC2MasterCfg(unsigned handle, PFB_MC2_MASTER_CFG *cfg)
{
    GET(handle);
    *cfg = c->mc2m_cfg;
    return ok();
}

int PFB_GetMC2MasterBlock(unsigned handle, PFB_MC2_MASTER_BLK *blk)
{
    GET(handle);
    blk->mc2CntCfg = c->mc2m_cfg.mc2CntCfg;
    blk->mc2State = c->mc2m_rd.mc2State;
    blk->mc2Status = c->mc2m_rd.mc2Status;
    blk->mc2Error = c->mc2m_rd.mc2Error | c->mc2m_wrt.mc2Error;
    blk->mc2Event = c->mc2m_rd.mc2Event | c->mc2m_wrt.mc2Event;
    blk->mc2RspSts = c->mc2m_rd.mc2RspSts;
    blk->mc2TxLen = c->mc2m_wrt.mc2TxLen;
    blk->mc2RxLen = c->mc2m_rd.mc2RxLen;
    blk->mc2PollTime = c->mc2m_cfg.mc2PollTime;
    blk->mc2PollLimit = c->mc2m_cfg.mc2PollLimit;
    blk->mc2DstStn = c->mc2m_cfg.mc2DstStn;
    return ok();
}

int PFB_GetMC2MasterRxData(unsigned handle, PFB_MC2_MASTER_RD *rd, u8 *rx)
{
    CARD *m;
    int n;
    u8 service;
    GET(handle);
    service = c->mc2m_cfg.mc2CntCfg;
    if (service != MASTER_STATUS && service != DATA_XFER_LIST && service != SYSTEM_DIAGS) return fail(2);
    if (!(m = request(c, c->mc2m_cfg.mc2DstStn))) {
        no_answer(c, &c->mc2m_rd.mc2Error);
        *rd = c->mc2m_rd;
        return fail(5);
    }
    if (service == MASTER_STATUS) rx[0] = m->c1_state;
    else {
        memset(rx, 0, 16);
        for (n = 0; n < MAX_MAS; n++)
            if (service == DATA_XFER_LIST ? slave_of(m, n) != NULL : m->mas[n].diag_event) set_bit(rx, n);
    }
    c->mc2m_rd.mc2RxLen = service == MASTER_STATUS ? 1 : 16;
    c->mc2m_rd.mc2Event = 1;
    *rd = c->mc2m_rd;
    return ok();
}

int PFB_PutMC2MasterTxData(unsigned handle, u8 dst, PFB_MC2_MASTER_WRT wrt, u8 *tx)
{
    CARD *m;
    GET(handle);
    if (tx[0] != MASTER_C1_STOP && tx[0] != MASTER_C1_CLEAR && tx[0] != MASTER_C1_ON) return fail(2);
    if (!(m = request(c, dst))) {
        no_answer(c, &c->mc2m_wrt.mc2Error);
        return fail(5);
    }
    m->c1_state = tx[0];
    c->mc2m_wrt.mc2TxLen = 1;
    c->mc2m_wrt.mc2Event = 1;
    return ok();
}

static int mc2_ack(unsigned handle, int event)
{
    GET(handle);
    if (event) c->mc2m_rd.mc2Event = c->mc2m_wrt.mc2Event = 0;
    else c->mc2m_rd.mc2Error = c->mc2m_wrt.mc2Error = 0;
    return ok();
}

int PFB_AckMC2MasterError(unsigned handle) { return mc2_ack(handle, 0); }
int PFB_AckMC2MasterEvent(unsigned handle) { return mc2_ack(handle, 1); }
