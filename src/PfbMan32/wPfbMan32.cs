/*
 * Exposes the functions of the native PfbMan32.dll to .NET. Each private static extern declaration
 * is paired with a public instance method of the same name without the PFB_ prefix, and that
 * method forwards its arguments unchanged and returns the native Boolean result. The class has no
 * fields, so all card, driver and block state sits behind the native calls. A caller gets a UInt32
 * card handle from OpenCard and passes it as the first argument to most other calls. The public
 * constants gather IO and table offsets, bit masks, status codes, limits and family identifiers.
 * TEST_BITLIST, a bit test over a byte array, is the only logic done in managed code.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Quavemex.PfbMan32
{
    /// <summary>
    /// The class has no fields and no constructor logic, so every instance reaches the same native
    /// functions in the same way. Creating one per caller or sharing one changes nothing on the
    /// managed side. None of the wrappers check ranges, lengths or nulls; each argument goes to the
    /// DLL exactly as given.
    /// </summary>
    public class wPfbMan32
    {
        // IO Offset to the Card address location
        //

        public const int CCM_OFS = 0;     // card control mode register
        /// <summary>
        /// CCM_OFS, CCR_OFS, PBM_MCR_OFS, PBM_ICR_OFS and IDR_OFS are int offsets 0, 2, 3, 4 and 7.
        /// Offsets 1, 5 and 6 have no constant here.
        /// </summary>
        public const int CCR_OFS = 2;     // card control register

        /// <summary>
        /// PBM_MCR_OFS (3) and PBM_ICR_OFS (4) differ from the configuration table's MCR_OFS (1)
        /// and ICR_OFS (3) further down. The two sets are not interchangeable, so swapping one name
        /// for its look-alike moves an access to a different byte.
        /// </summary>
        public const int PBM_MCR_OFS = 3;  // master control register
        public const int PBM_ICR_OFS = 4;  // card interrupt register

        /// <summary>
        /// IDR_OFS is offset 7, the highest of the IO offsets defined here.
        /// </summary>
        public const int IDR_OFS = 7;

        /// <summary>
        /// MAX_SLV_NUMBER is 125, while MAX_SLV_STN below is 126. They are separate constants, so
        /// using one in place of the other shifts a loop bound by one.
        /// </summary>
        public const int MAX_SLV_NUMBER = 125;
        /// <summary>
        /// SLV_BLOCK_SIZE is 0x800, or 2048 bytes. Because it is a uint it multiplies with uint
        /// offsets without a cast; for example, 3 * SLV_BLOCK_SIZE is 0x1800 (6144).
        /// </summary>
        public const uint SLV_BLOCK_SIZE = 0x800;
        /// <summary>
        /// MAX_EXT_DIAG_LEN is an int limit of 238 that no method in this class applies, so any
        /// check against it is up to the caller.
        /// </summary>
        public const int MAX_EXT_DIAG_LEN = 238;

        /// <summary>
        /// The PBM code and name go with PBM_MODULE_ID below. The PFB and PFB3 sets further down
        /// follow the same code, name and id pattern.
        /// </summary>
        public const string PBM_FAMILY_CODE = "PBM";
        public const string PBM_FAMILY_NAME = "5136-PBMS";
        /// <summary>
        /// PBM_MODULE_ID is 47874, one above the 47873 that PFB_MODULE_ID and PFB3_MODULE_ID share.
        /// A module id therefore separates PBM from the other two families, but it cannot tell PFB
        /// from PFB3 on its own; only the family code or name can.
        /// </summary>
        public const uint PBM_MODULE_ID = 47874;

        // MC2 defines
        //
        public const byte MC2_SLV_SETADDR = 0x37;     // Set Slave Address
        /// <summary>
        /// These MC2 command bytes are plain values. No method in this class reads them, and the
        /// MC2 wrappers further down forward whatever byte the caller supplies.
        /// </summary>
        public const byte MC2_SLV_RD_IP = 0x38;       // Read Input Data
        public const byte MC2_SLV_RD_OP = 0x39;       // Read Output Data
        public const byte MC2_SLV_RD_CFG = 0x3B;      // Read Slave Configuration
        public const byte MC2_SLV_RD_DIAG = 0x3C;     // Read Slave Diagnostics

        /// <summary>
        /// SYSTEM_DIAGS, MASTER_STATUS and DATA_XFER_LIST are the consecutive values 0x7E, 0x7F and
        /// 0x80 (126, 127 and 128).
        /// </summary>
        public const byte SYSTEM_DIAGS = 0x7E;        // System Diagnostics
        public const byte MASTER_STATUS = 0x7F;       // Master Status
        public const byte DATA_XFER_LIST = 0x80;      // Data Transfer List

        /// <summary>
        /// The three C1 states use only the top two bits: STOP is 0x40, CLEAR is 0x80, and ON is
        /// 0xC0, which equals STOP | CLEAR. A single-bit AND test therefore cannot tell ON from
        /// STOP or CLEAR. Comparing the masked value works, e.g. (v &amp; 0xC0) == MASTER_C1_ON.
        /// </summary>
        public const byte MASTER_C1_STOP = 0x40;      // C1 Service stop servicing state
        public const byte MASTER_C1_CLEAR = 0x80;     // C1 Service clear data state
        public const byte MASTER_C1_ON = 0xC0;        // C1 Service operate state

        // specific bits for each module
        //
        public const int TICKER_INT = 8;

        /// <summary>
        /// DEFAULT_MEM and DEFAULT_PORT are ushort values kept for callers. No method in this class
        /// reads them.
        /// </summary>
        public const ushort DEFAULT_MEM = 53248;
        public const ushort DEFAULT_PORT = 592;

        /// <summary>
        /// These are single-bit masks: INT_PEND is 2, MEM_DIS 4, MEM_ENA 8, SH_BOOT 16 and
        /// uPROC_RUN 128. Because they do not overlap they combine with OR; for example, MEM_ENA |
        /// SH_BOOT | uPROC_RUN gives 0x98 (152).
        /// </summary>
        public const byte INT_PEND = (1 << 1);
        /// <summary>
        /// MEM_ENA (8) and MEM_DIS (4) are two different bits rather than one bit set or cleared.
        /// OR-ing in one of them does not remove the other from a value that already has it.
        /// </summary>
        public const byte MEM_ENA = (1 << 3);         // memory enabled
        public const byte MEM_DIS = (1 << 2);         // memory disabled
        /// <summary>
        /// FLASH_BOOT and uPROC_RESET are both 0, so OR-ing them into a value sets no bit. A mask
        /// test such as (v &amp; FLASH_BOOT) != 0 is never true, because the mask itself is 0.
        /// </summary>
        public const byte FLASH_BOOT = 0;
        public const byte SH_BOOT = (1 << 4);         // enable shadow RAM
        public const byte uPROC_RESET = 0;            // microprocessor put in reset
        public const byte uPROC_RUN = (1 << 7);       // processor in run mode

        /// <summary>
        /// MPR is 0 and MCMP is 3, and both sit in the low two bits. Used as a mask, MPR selects
        /// nothing, so the two are told apart by comparing (v &amp; 3) with them.
        /// </summary>
        public const byte MPR = (0 << 0);             // enable communications
        public const byte MCMP = (3 << 0);            // MonRun for PCMP firmware

        /// <summary>
        /// DBL_BNK is 0x80, the same value as uPROC_RUN and DATA_XFER_LIST. Nothing in this class
        /// ties any of them to a particular register or byte.
        /// </summary>
        public const byte DBL_BNK = (1 << 7);         // Double Bank Flash

        public const byte ID_5136_PB_MSLV = 0x02;
        /// <summary>
        /// PROC_BUSY (0xA5) and CARD_OK (0x5A) are bitwise complements, and 0xA5 &amp; 0x5A is 0.
        /// Masking with them is therefore useless; together with CARD_ERROR (0xEE) they are
        /// whole-byte codes that only an equality test separates.
        /// </summary>
        public const byte PROC_BUSY = 0xA5;           // Processor BUSY
        public const byte CARD_OK = 0x5A;             // Module is running
        public const byte CARD_ERROR = 0xEE;          // Module has error
        /// <summary>
        /// RUN_MODULE is 0, the same value as FLASH_BOOT, uPROC_RESET and MPR.
        /// </summary>
        public const byte RUN_MODULE = 0;
        /// <summary>
        /// The four ERR_FLAG values are the distinct bits 1, 2, 4 and 8, so several can be present
        /// in one byte at once. For example, 0x09 holds both ERR_FLAG_PORT and ERR_FLAG_SEATED.
        /// </summary>
        public const byte ERR_FLAG_PORT = (1 << 0);           // incorrect selection of port address
        public const byte ERR_FLAG_MEM_MANAG = (1 << 1);      // incorrect selection of memory address
        public const byte ERR_FLAG_SHADOW = (1 << 2);         // firmware not shadowed
        public const byte ERR_FLAG_SEATED = (1 << 3);         // module is not seated

        // Configuration Table
        //
        public const byte BCR_OFS = 0;     // offset to base configuration register
        /// <summary>
        /// BCR_OFS through ICR_OFS are the consecutive configuration table offsets 0 to 3, and
        /// PFB3_CFG_SIGNAL follows as 4. All are byte constants, unlike the int IO offsets above.
        /// </summary>
        public const byte MCR_OFS = 1;     // offset to mode control register
        public const byte MPR_OFS = 2;     // offset to memory page register
        public const byte ICR_OFS = 3;     // offset to interrupt register
        public const byte PFB3_CFG_SIGNAL = 4;
        /// <summary>
        /// MAX_MAS_BLOCK and MAX_SLV_STN are both 126, and MSG_BLOCK_COUNT is 128. The MasBlk and
        /// BlkNum arguments below are plain bytes that can reach 255, and no wrapper checks them
        /// against these limits.
        /// </summary>
        public const byte MAX_MAS_BLOCK = 126;     // Max number of Slave Stations
        public const byte MAX_SLV_STN = 126;       // Max number of Slave Stations
        public const byte MSG_BLOCK_COUNT = 128;   // Max number of Sap / Msg / DpMaster blocks

        // PFB_AckStnChange
        //
        public const byte SET_BIT = (1);
        /// <summary>
        /// SET_BIT is 1 and CLEAR_BIT is 0, both as bytes. No method in this class reads either of
        /// them.
        /// </summary>
        public const byte CLEAR_BIT = (0);

        public const string PFB_FAMILY_NAME = "5136-PFB";
        public const string PFB_FAMILY_CODE = "PFB";
        /// <summary>
        /// PFB_MODULE_ID equals PFB3_MODULE_ID (47873), so code that picks a family by module id
        /// alone reaches PFB and PFB3 through the same branch.
        /// </summary>
        public const uint PFB_MODULE_ID = 47873;

        public const string PFB3_FAMILY_NAME = "SST-PFB3";
        public const string PFB3_FAMILY_CODE = "PB3";
        public const uint PFB3_MODULE_ID = 47873;

        /// <summary>
        /// FAMILY_COUNT is the byte value 2 and is not read anywhere in this class.
        /// </summary>
        public const byte FAMILY_COUNT = (2);

        /// <summary>
        /// Returns whether bit stn is set in the bit list mem, packed 8 stations per byte with
        /// station 0 in the least significant bit of mem[0]. stn &gt;&gt; 3 picks the byte and the
        /// remainder picks the bit; for stn = 13 that is byte 1, bit 5, mask 0x20. There is no
        /// range check: a negative stn, or one at or beyond mem.Length * 8, throws
        /// IndexOutOfRangeException, and a null mem throws NullReferenceException. The method reads
        /// no instance state.
        /// </summary>
        public bool TEST_BITLIST(byte[] mem, int stn)
        {
            // The (byte) cast applies only to stn >> 3. For stn below 2048 it leaves that value
            // unchanged, so stn minus eight times the byte index equals stn % 8, a shift of 0 to
            // 7.
            return (0 != (
                (mem[stn >> 3] & (1 << (stn - (byte)(stn >> 3) * 8)))));
        }


        /// <summary>
        /// Every extern in this class is imported from PfbMan32.dll with SetLastError = true. The
        /// runtime therefore saves the thread's last Win32 error right after each call, and
        /// Marshal.GetLastWin32Error can read it once a wrapper returns false. Boolean results use
        /// the default marshalling, a 4-byte Win32 BOOL in which any nonzero value becomes true.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Version(StringBuilder Buffer, ref UInt16 Version, UInt32 Size);

        /// <summary>
        /// Version comes back through the ref argument, and text is written into Buffer. The
        /// StringBuilder's Capacity must cover Size characters, because the marshaller sizes the
        /// native buffer from that capacity and copies the text back after the call. No card handle
        /// is involved.
        /// </summary>
        public Boolean Version(StringBuilder Buffer, ref UInt16 Version, UInt32 Size)
        {
            return PFB_Version(Buffer, ref Version, Size);
        }

        /// <summary>
        /// On success the native side writes the new handle into CardHandle. That number is the
        /// first argument of the card calls below. CardName is marshalled as a null-terminated ANSI
        /// string, the default CharSet for DllImport.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_OpenCard(ref UInt32 CardHandle, String CardName, IntPtr Module, UInt32 ModuleId, UInt16 ShareFlags, UInt16 LoadFlags);

        public Boolean OpenCard(ref UInt32 CardHandle, string CardName, IntPtr Module, UInt32 ModuleId, ushort ShareFlags, UInt16 LoadFlags)
        {
            return PFB_OpenCard(ref CardHandle, CardName, Module, ModuleId, ShareFlags, LoadFlags);
        }

        /// <summary>
        /// This overload converts the PfbShare and PfbLoad values with explicit (ushort) casts
        /// before making the same native call. In the default unchecked context any bits above the
        /// low 16 are dropped; for example, an underlying value of 0x10001 reaches the DLL as 1.
        /// </summary>
        public Boolean OpenCard(ref UInt32 CardHandle, string CardName, IntPtr Module, UInt32 ModuleId, PfbShare ShareFlags, PfbLoad LoadFlags)
        {
            return PFB_OpenCard(ref CardHandle, CardName, Module, ModuleId, (ushort)ShareFlags, (ushort)LoadFlags);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_CloseCard(UInt32 CardHandle);

        /// <summary>
        /// The handle is passed by value and nothing here clears the caller's copy, so after
        /// closing, the caller's variable still holds the old number.
        /// </summary>
        public Boolean CloseCard(UInt32 CardHandle)
        {
            return PFB_CloseCard(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetHomePage(UInt32 CardHandle, ref Byte HomePage);

        /// <summary>
        /// The home page byte is written back through the ref argument. Only the native return
        /// value signals whether it was set.
        /// </summary>
        public Boolean GetHomePage(UInt32 CardHandle, ref Byte HomePage)
        {
            return PFB_GetHomePage(CardHandle, ref HomePage);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_EnumDrivers(UInt32 Index, StringBuilder lpName, ref UInt32 Len);

        /// <summary>
        /// Len is passed by reference, so the native side can both read it and rewrite it. lpName
        /// needs enough Capacity for the name it receives, as with Version. No card handle is
        /// involved, so this can be called before any OpenCard.
        /// </summary>
        public Boolean EnumDrivers(UInt32 Index, System.Text.StringBuilder lpName, ref UInt32 Len)
        {
            return PFB_EnumDrivers(Index, lpName, ref Len);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetNetCfg(UInt32 CardHandle, ref PFB_NET_CFG NetCfgTable);

        /// <summary>
        /// PFB_NET_CFG is passed by reference, so the runtime marshals it in and out, and the
        /// caller sees whatever the native side fills in. The same holds for every ref struct
        /// parameter in this class.
        /// </summary>
        public Boolean GetNetCfg(UInt32 CardHandle, ref PFB_NET_CFG NetCfgTable)
        {
            return PFB_GetNetCfg(CardHandle, ref NetCfgTable);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutNetCfg(UInt32 CardHandle, ref PFB_NET_CFG NetCfgTable);

        /// <summary>
        /// PutNetCfg also takes its struct by ref, so any change the native side makes to it is
        /// copied back into the caller's variable. PutSlvCfg, PutL2MsgCfg and PutL2SapCfg instead
        /// pass their structs by value.
        /// </summary>
        public Boolean PutNetCfg(UInt32 CardHandle, ref PFB_NET_CFG NetCfgTable)
        {
            return PFB_PutNetCfg(CardHandle, ref NetCfgTable);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Command(UInt32 CardHandle, string Command);

        /// <summary>
        /// Command is sent as a null-terminated ANSI string. The wrapper does not inspect or
        /// validate its text.
        /// </summary>
        public Boolean Command(UInt32 CardHandle, string Command)
        {
            return PFB_Command(CardHandle, Command);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetCardStatus(UInt32 CardHandle, ref PFB_CARD_STS CrdSts);

        public Boolean GetCardStatus(UInt32 CardHandle, ref PFB_CARD_STS CrdSts)
        {
            // The card status struct is filled through the ref argument. If the native call
            // returns false, the struct keeps whatever the caller put in it unless the DLL wrote
            // to it anyway.
            return PFB_GetCardStatus(CardHandle, ref CrdSts);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetStationList(UInt32 CardHandle, ref PFB_STN_LST StnLst);

        public Boolean GetStationList(UInt32 CardHandle, ref PFB_STN_LST StnLst)
        {
            // PFB_STN_LST comes back by reference. For a plain byte bit list with one bit per
            // station, TEST_BITLIST above reads a single station.
            return PFB_GetStationList(CardHandle, ref StnLst);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetDiagCounters(UInt32 CardHandle, ref PFB_DIAG_CTRS DiagCtrs);

        public Boolean GetDiagCounters(UInt32 CardHandle, ref PFB_DIAG_CTRS DiagCtrs)
        {
            // The diagnostic counters struct is marshalled in and out like the other ref structs.
            return PFB_GetDiagCounters(CardHandle, ref DiagCtrs);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckStnChange(UInt32 CardHandle);

        public Boolean AckStnChange(UInt32 CardHandle)
        {
            return PFB_AckStnChange(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_InitCounters(UInt32 CardHanlde);

        /// <summary>
        /// Both the extern and the wrapper spell the parameter CardHanlde, so a caller using a
        /// named argument must write CardHanlde:, not CardHandle:.
        /// </summary>
        public Boolean InitCounters(UInt32 CardHanlde)
        {
            return PFB_InitCounters(CardHanlde);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetCountersSts(UInt32 CardHandle, ref Byte CtrsSts);

        /// <summary>
        /// The counters status is a single byte written back by reference.
        /// </summary>
        public Boolean GetCountersSts(UInt32 CardHandle, ref Byte CtrsSts)
        {
            return PFB_GetCountersSts(CardHandle, ref CtrsSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_UpdatePassiveStn(UInt32 CardHandle);

        /// <summary>
        /// Takes only the card handle. Nothing is returned except the native success flag.
        /// </summary>
        public Boolean UpdatePassiveStn(UInt32 CardHandle)
        {
            return PFB_UpdatePassiveStn(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetEvent(UInt32 CardHandle, ref UInt16 Event, ref Boolean MoreEvt);

        /// <summary>
        /// Event (UInt16) and MoreEvt are both written back by reference, and MoreEvt is marshalled
        /// as a 4-byte BOOL. The class keeps no event queue of its own, so each call reflects only
        /// what the DLL returns at that moment.
        /// </summary>
        public Boolean GetEvent(UInt32 CardHandle, ref UInt16 Event, ref Boolean MoreEvt)
        {
            return PFB_GetEvent(CardHandle, ref Event, ref MoreEvt);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Config2bf(UInt32 CardHandle, string pszFileName);

        /// <summary>
        /// The file name is sent as an ANSI string. The path is neither checked nor resolved in
        /// managed code.
        /// </summary>
        public Boolean Config2bf(UInt32 CardHandle, string pszFileName)
        {
            return PFB_Config2bf(CardHandle, pszFileName);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ConfigAbf(UInt32 CardHandle, string pszPileName);

        /// <summary>
        /// The parameter is spelled pszPileName in both declarations, which matters only for named
        /// arguments.
        /// </summary>
        public Boolean ConfigAbf(UInt32 CardHandle, string pszPileName)
        {
            return PFB_ConfigAbf(CardHandle, pszPileName);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMem(UInt32 CardHandle, Byte Page, UInt16 Ofs, UInt16 Len, Byte[] DataBuf);

        /// <summary>
        /// Page, Ofs and Len are forwarded unchanged. The byte array is blittable, so it is pinned
        /// and passed as a pointer, and native writes land directly in DataBuf. Nothing here checks
        /// that DataBuf holds at least Len bytes, and a null array reaches the DLL as a null
        /// pointer.
        /// </summary>
        public Boolean GetMem(UInt32 CardHandle, Byte Page, UInt16 Ofs, UInt16 Len, Byte[] DataBuf)
        {
            return PFB_GetMem(CardHandle, Page, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMem(UInt32 CardHandle, Byte Page, UInt16 Ofs, UInt16 Len, Byte[] DataBuf);

        /// <summary>
        /// Ofs and Len are UInt16, so a single call cannot express an offset or length above 65535;
        /// larger transfers need several calls. As with GetMem, DataBuf's length is not compared
        /// with Len.
        /// </summary>
        public Boolean PutMem(UInt32 CardHandle, Byte Page, UInt16 Ofs, UInt16 Len, Byte[] DataBuf)
        {
            return PFB_PutMem(CardHandle, Page, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvCfg(UInt32 CardHandle, ref PFB_SLV_CFG SlvCfg);

        /// <summary>
        /// GetSlvCfg fills the caller's PFB_SLV_CFG through the reference.
        /// </summary>
        public Boolean GetSlvCfg(UInt32 CardHandle, ref PFB_SLV_CFG SlvCfg)
        {
            return PFB_GetSlvCfg(CardHandle, ref SlvCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutSlvCfg(UInt32 CardHandle, PFB_SLV_CFG SlvCfg);

        /// <summary>
        /// Here the struct is passed by value, so the native side receives a copy, and nothing it
        /// does to that copy reaches the caller.
        /// </summary>
        public Boolean PutSlvCfg(UInt32 CardHandle, PFB_SLV_CFG SlvCfg)
        {
            return PFB_PutSlvCfg(CardHandle, SlvCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutSlvCntCfg(UInt32 CardHandle, UInt16 SlvCntCfg);

        /// <summary>
        /// The slave counter configuration is a UInt16. The master counterpart PutMasCntCfg further
        /// down takes a single byte.
        /// </summary>
        public Boolean PutSlvCntCfg(UInt32 CardHandle, UInt16 SlvCntCfg)
        {
            return PFB_PutSlvCntCfg(CardHandle, SlvCntCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvStatus(UInt32 CardHandle, ref PFB_SLV_STS SlvSts);

        public Boolean GetSlvStatus(UInt32 CardHandle, ref PFB_SLV_STS SlvSts)
        {
            // Slave status is returned through the ref struct.
            return PFB_GetSlvStatus(CardHandle, ref SlvSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvDiagInfo(UInt32 CardHandle, ref PFB_DP_DIAG_INFO SlvDiag);

        public Boolean GetSlvDiagInfo(UInt32 CardHandle, ref PFB_DP_DIAG_INFO SlvDiag)
        {
            // PFB_DP_DIAG_INFO is the same struct type that GetMasDiagInfo fills for a master
            // block, so one variable can serve both calls.
            return PFB_GetSlvDiagInfo(CardHandle, ref SlvDiag);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutSlvDiagInfo(UInt32 CardHandle, PFB_DP_DIAG_INFO SlvDiag);

        public Boolean PutSlvDiagInfo(UInt32 CardHandle, PFB_DP_DIAG_INFO SlvDiag)
        {
            // PutSlvDiagInfo passes the diagnostic struct by value, so any change the native side
            // makes to it stays on the native side.
            return PFB_PutSlvDiagInfo(CardHandle, SlvDiag);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvParmData(UInt32 CardHandle, ref PFB_DP_PARM_DATA SlvParm);

        public Boolean GetSlvParmData(UInt32 CardHandle, ref PFB_DP_PARM_DATA SlvParm)
        {
            // The parameter data struct is filled by reference. The slave side has no matching Put
            // here, while the master side has PutMasParmData.
            return PFB_GetSlvParmData(CardHandle, ref SlvParm);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvCfgChk(UInt32 CardHandle, ref PFB_DP_CHK_CFG SlvChkCfg);

        public Boolean GetSlvCfgChk(UInt32 CardHandle, ref PFB_DP_CHK_CFG SlvChkCfg)
        {
            // The check configuration struct comes back by reference, in the same way as
            // GetMasCfgChk for master blocks.
            return PFB_GetSlvCfgChk(CardHandle, ref SlvChkCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvRxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf);

        /// <summary>
        /// Ofs and Len are bytes, so one call covers at most 255 bytes starting no later than
        /// offset 255; for example, Ofs 250 with Len 10 asks for bytes 250 to 259. DataBuf is
        /// pinned and must hold Len bytes. The same limits apply to every Rx/Tx data call below
        /// that takes Byte Ofs and Byte Len.
        /// </summary>
        public Boolean GetSlvRxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            return PFB_GetSlvRxData(CardHandle, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetSlvTxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf);

        /// <summary>
        /// Reads from the slave transmit area with the same byte-sized offset and length limits as
        /// GetSlvRxData.
        /// </summary>
        public Boolean GetSlvTxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            return PFB_GetSlvTxData(CardHandle, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutSlvTxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf);

        /// <summary>
        /// The bytes in DataBuf are passed by pointer without being copied first, so changing the
        /// array during the call would change what the DLL reads.
        /// </summary>
        public Boolean PutSlvTxData(UInt32 CardHandle, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            return PFB_PutSlvTxData(CardHandle, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckSlvEvent(UInt32 CardHandle);

        /// <summary>
        /// The three slave Ack calls take only the card handle. Their master counterparts below
        /// also take a MasBlk.
        /// </summary>
        public Boolean AckSlvEvent(UInt32 CardHandle)
        {
            return PFB_AckSlvEvent(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckSlvDiagEvent(UInt32 CardHandle);

        /// <summary>
        /// Takes only the card handle; its result is just the native success flag.
        /// </summary>
        public Boolean AckSlvDiagEvent(UInt32 CardHandle)
        {
            return PFB_AckSlvDiagEvent(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckSlvError(UInt32 CardHandle);

        /// <summary>
        /// Takes only the card handle; no error code is returned other than through the last Win32
        /// error saved by SetLastError.
        /// </summary>
        public Boolean AckSlvError(UInt32 CardHandle)
        {
            return PFB_AckSlvError(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasGlbCfg(UInt32 CardHandle, ref PFB_MAS_GLB_CFG MasGlbCfg);

        public Boolean GetMasGlbCfg(UInt32 CardHandle, ref PFB_MAS_GLB_CFG MasGlbCfg)
        {
            // The master global configuration struct is marshalled in and out by reference.
            return PFB_GetMasGlbCfg(CardHandle, ref MasGlbCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasGlbCfg(UInt32 CardHandle, ref PFB_MAS_GLB_CFG MasGlbCfg);

        public Boolean PutMasGlbCfg(UInt32 CardHandle, ref PFB_MAS_GLB_CFG MasGlbCfg)
        {
            // PutMasGlbCfg passes its struct by ref, so the native side can change the caller's
            // copy as well as read it.
            return PFB_PutMasGlbCfg(CardHandle, ref MasGlbCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasGlbSts(UInt32 CardHandle, ref Byte MasGlbSts);

        public Boolean GetMasGlbSts(UInt32 CardHandle, ref Byte MasGlbSts)
        {
            // The master global status is one byte written back by reference.
            return PFB_GetMasGlbSts(CardHandle, ref MasGlbSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasGlbCntrlCfg(UInt32 CardHandle, Byte MasGlbCntrl);

        public Boolean PutMasGlbCntrlCfg(UInt32 CardHandle, Byte MasGlbCntrl)
        {
            // MasGlbCntrl is sent as a raw byte. The wrapper does not check it against the
            // MASTER_C1 values or any other constant.
            return PFB_PutMasGlbCntrlCfg(CardHandle, MasGlbCntrl);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasPage(UInt32 CardHandle, ref Byte MasPage);

        public Boolean GetMasPage(UInt32 CardHandle, ref Byte MasPage)
        {
            // The master page number comes back as a single byte.
            return PFB_GetMasPage(CardHandle, ref MasPage);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasStatusTable(UInt32 CardHandle, ref UInt16 MasStsTab);

        public Boolean GetMasStatusTable(UInt32 CardHandle, ref UInt16 MasStsTab)
        {
            // Only one UInt16 is written through MasStsTab, not an array.
            return PFB_GetMasStatusTable(CardHandle, ref MasStsTab);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasCfg(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_CFG MasCfg);

        /// <summary>
        /// MasBlk selects the master block as a raw byte. Values above MAX_MAS_BLOCK (126) are not
        /// stopped here and reach the DLL unchanged.
        /// </summary>
        public Boolean GetMasCfg(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_CFG MasCfg)
        {
            return PFB_GetMasCfg(CardHandle, MasBlk, ref MasCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasCfg(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_CFG MasCfg);

        /// <summary>
        /// PutMasCfg passes PFB_MAS_CFG by ref, so it can come back changed.
        /// </summary>
        public Boolean PutMasCfg(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_CFG MasCfg)
        {
            return PFB_PutMasCfg(CardHandle, MasBlk, ref MasCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasCntCfg(UInt32 CardHandle, Byte MasBlk, ref Byte MasCntCfg);

        /// <summary>
        /// The master counter configuration is a single byte read for one MasBlk.
        /// </summary>
        public Boolean GetMasCntCfg(UInt32 CardHandle, Byte MasBlk, ref Byte MasCntCfg)
        {
            return PFB_GetMasCntCfg(CardHandle, MasBlk, ref MasCntCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasCntCfg(UInt32 CardHandle, Byte MasBlk, Byte MasCntCfg);

        /// <summary>
        /// Writes one byte of counter configuration for the block given by MasBlk.
        /// </summary>
        public Boolean PutMasCntCfg(UInt32 CardHandle, Byte MasBlk, Byte MasCntCfg)
        {
            return PFB_PutMasCntCfg(CardHandle, MasBlk, MasCntCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasSts(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_STS MasSts);

        public Boolean GetMasSts(UInt32 CardHandle, Byte MasBlk, ref PFB_MAS_STS MasSts)
        {
            // Status for one master block is returned through the ref struct.
            return PFB_GetMasSts(CardHandle, MasBlk, ref MasSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasDiagInfo(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_DIAG_INFO MasDiag);

        public Boolean GetMasDiagInfo(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_DIAG_INFO MasDiag)
        {
            // Fills the same PFB_DP_DIAG_INFO type that GetSlvDiagInfo uses, here for the block
            // selected by MasBlk.
            return PFB_GetMasDiagInfo(CardHandle, MasBlk, ref MasDiag);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasParmData(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_PARM_DATA MasParm);

        public Boolean GetMasParmData(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_PARM_DATA MasParm)
        {
            // The parameter data of the selected master block comes back by reference.
            return PFB_GetMasParmData(CardHandle, MasBlk, ref MasParm);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasParmData(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_PARM_DATA MasParm);

        public Boolean PutMasParmData(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_PARM_DATA MasParm)
        {
            // Unlike the slave diagnostic Put, this master Put passes its struct by ref.
            return PFB_PutMasParmData(CardHandle, MasBlk, ref MasParm);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasCfgChk(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_CHK_CFG MasChkCfg);

        public Boolean GetMasCfgChk(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_CHK_CFG MasChkCfg)
        {
            // Reads the check configuration of the block given by MasBlk.
            return PFB_GetMasCfgChk(CardHandle, MasBlk, ref MasChkCfg);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasCfgChk(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_CHK_CFG MasChkCfg);

        public Boolean PutMasCfgChk(UInt32 CardHandle, Byte MasBlk, ref PFB_DP_CHK_CFG MasChkCfg)
        {
            // The check configuration is passed by ref, so it is marshalled both in and out.
            return PFB_PutMasCfgChk(CardHandle, MasBlk, ref MasChkCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasRxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetMasRxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Same byte-sized Ofs/Len limits as the slave data calls, with MasBlk added in front
            // to pick the block.
            return PFB_GetMasRxData(CardHandle, MasBlk, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMasTxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetMasTxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Reads the transmit area of one master block into the pinned DataBuf.
            return PFB_GetMasTxData(CardHandle, MasBlk, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMasTxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean PutMasTxData(UInt32 CardHandle, Byte MasBlk, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Writes up to 255 bytes from DataBuf into the transmit area of the block given by
            // MasBlk.
            return PFB_PutMasTxData(CardHandle, MasBlk, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMasEvent(UInt32 CardHandle, Byte MasBlk);

        public Boolean AckMasEvent(UInt32 CardHandle, Byte MasBlk)
        {
            // Per-block acknowledge; MasBlk is not range-checked.
            return PFB_AckMasEvent(CardHandle, MasBlk);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMasDiagEvent(UInt32 CardHandle, Byte MasBlk);

        public Boolean AckMasDiagEvent(UInt32 CardHandle, Byte MasBlk)
        {
            // Per-block diagnostic acknowledge, with the same unchecked MasBlk.
            return PFB_AckMasDiagEvent(CardHandle, MasBlk);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMasGlbEvent(UInt32 CardHandle);

        public Boolean AckMasGlbEvent(UInt32 CardHandle)
        {
            // Unlike the other master Ack calls, this one takes only the card handle and no block
            // number.
            return PFB_AckMasGlbEvent(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMasError(UInt32 CardHandle, Byte MasBlk);

        public Boolean AckMasError(UInt32 CardHandle, Byte MasBlk)
        {
            // Per-block error acknowledge.
            return PFB_AckMasError(CardHandle, MasBlk);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2GlbCntrl(UInt32 CardHandle, ref UInt16 L2GlbCntrl);

        public Boolean GetL2GlbCntrl(UInt32 CardHandle, ref UInt16 L2GlbCntrl)
        {
            // The layer 2 global control word is a UInt16 written back by reference.
            return PFB_GetL2GlbCntrl(CardHandle, ref L2GlbCntrl);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2GlbSts(UInt32 CardHandle, ref UInt16 L2GlbSts);

        public Boolean GetL2GlbSts(UInt32 CardHandle, ref UInt16 L2GlbSts)
        {
            // The layer 2 global status word is a UInt16 written back by reference.
            return PFB_GetL2GlbSts(CardHandle, ref L2GlbSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_InitL2MsgGlb(UInt32 CardHandle, Boolean DisLed);

        public Boolean InitL2MsgGlb(UInt32 CardHandle, Boolean DisLed)
        {
            // DisLed is marshalled as a 4-byte BOOL, so false arrives as 0 and true as 1.
            return PFB_InitL2MsgGlb(CardHandle, DisLed);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_InitL2MsgBlk(UInt32 CardHandle, Byte BlkNum, Byte MaxRxLen, Byte MaxTxLen);

        public Boolean InitL2MsgBlk(UInt32 CardHandle, Byte BlkNum, Byte MaxRxLen, Byte MaxTxLen)
        {
            // MaxRxLen and MaxTxLen are bytes, so each block's lengths are capped at 255 by the
            // parameter type alone. GetL2MsgMaxRxTxLen reads them back.
            return PFB_InitL2MsgBlk(CardHandle, BlkNum, MaxRxLen, MaxTxLen);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgMaxRxTxLen(UInt32 CardHandle, Byte BlkNum, ref Byte MaxRxLen, ref Byte MaxTxLen);

        public Boolean GetL2MsgMaxRxTxLen(UInt32 CardHandle, Byte BlkNum, ref Byte MaxRxLen, ref Byte MaxTxLen)
        {
            // Both lengths come back by reference in a single call.
            return PFB_GetL2MsgMaxRxTxLen(CardHandle, BlkNum, ref MaxRxLen, ref MaxTxLen);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgCfg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_CFG L2MsgCfg);

        public Boolean GetL2MsgCfg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_CFG L2MsgCfg)
        {
            // The message configuration struct is read by reference.
            return PFB_GetL2MsgCfg(CardHandle, BlkNum, ref L2MsgCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2MsgCfg(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_CFG L2MsgCfg);

        public Boolean PutL2MsgCfg(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_CFG L2MsgCfg)
        {
            // PutL2MsgCfg passes its struct by value, so the caller's copy never changes.
            return PFB_PutL2MsgCfg(CardHandle, BlkNum, L2MsgCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgSts(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_STS L2MsgSts);

        public Boolean GetL2MsgSts(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_STS L2MsgSts)
        {
            // The message status struct is marshalled in and out.
            return PFB_GetL2MsgSts(CardHandle, BlkNum, ref L2MsgSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_OpenL2MsgBlk(UInt32 CardHandle, Byte BlkNum);

        public Boolean OpenL2MsgBlk(UInt32 CardHandle, Byte BlkNum)
        {
            // The class keeps no record of which blocks are open, so pairing OpenL2MsgBlk with
            // CloseL2MsgBlk is left to the caller.
            return PFB_OpenL2MsgBlk(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgState(UInt32 CardHandle, Byte BlkNum, ref Byte L2MsgState);

        public Boolean GetL2MsgState(UInt32 CardHandle, Byte BlkNum, ref Byte L2MsgState)
        {
            // The block state is one byte written back by reference.
            return PFB_GetL2MsgState(CardHandle, BlkNum, ref L2MsgState);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_TrigL2Msg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_TX L2MsgTx);

        public Boolean TrigL2Msg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_TX L2MsgTx)
        {
            // Unlike SendL2Msg, TrigL2Msg passes PFB_L2MSG_TX by reference, so any change the
            // native side makes to it comes back to the caller.
            return PFB_TrigL2Msg(CardHandle, BlkNum, ref L2MsgTx);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_SendL2Msg(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx, Byte[] TxData);

        public Boolean SendL2Msg(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx, Byte[] TxData)
        {
            // L2MsgTx is copied by value, and TxData is pinned and passed as a pointer. No
            // separate length argument travels with TxData.
            return PFB_SendL2Msg(CardHandle, BlkNum, L2MsgTx, TxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgReply(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_STS L2MsgSts, Byte[] RxData, UInt32 TimeOut);

        public Boolean GetL2MsgReply(UInt32 CardHandle, Byte BlkNum, ref PFB_L2MSG_STS L2MsgSts, Byte[] RxData, UInt32 TimeOut)
        {
            // TimeOut is forwarded as is. The wrapper adds no waiting of its own, so the calling
            // thread stays inside the native call for as long as the DLL keeps it. Reply bytes
            // land in the pinned RxData array and status in the ref struct.
            return PFB_GetL2MsgReply(CardHandle, BlkNum, ref L2MsgSts, RxData, TimeOut);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_SendL2MsgWaitForReply(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx, Byte[] TxData, ref PFB_L2MSG_STS L2MsgSts, Byte[] RxData, UInt32 TimeOut);

        public Boolean SendL2MsgWaitForReply(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx, Byte[] TxData, ref PFB_L2MSG_STS L2MsgSts, Byte[] RxData, UInt32 TimeOut)
        {
            // The parameters are SendL2Msg's followed by GetL2MsgReply's without the repeated
            // handle and block number. All of them go to a single native call, not to two managed
            // calls.
            return PFB_SendL2MsgWaitForReply(CardHandle, BlkNum, L2MsgTx, TxData, ref L2MsgSts, RxData, TimeOut);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_CloseL2MsgBlk(UInt32 CardHandle, Byte BlkNum);

        public Boolean CloseL2MsgBlk(UInt32 CardHandle, Byte BlkNum)
        {
            // Closes the block given by BlkNum. Nothing in managed code forgets or resets any
            // state afterwards.
            return PFB_CloseL2MsgBlk(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgRxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetL2MsgRxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Same byte-sized Ofs/Len limits as the other data calls, applied to the receive area
            // of block BlkNum.
            return PFB_GetL2MsgRxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2MsgTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetL2MsgTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Reads back the transmit area of block BlkNum.
            return PFB_GetL2MsgTxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2MsgTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean PutL2MsgTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Writes part of the transmit area without sending. Sending is a separate call such as
            // ActivateL2Msg or SendL2Msg.
            return PFB_PutL2MsgTxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckL2MsgEvent(UInt32 CardHandle, Byte BlkNum);

        public Boolean AckL2MsgEvent(UInt32 CardHandle, Byte BlkNum)
        {
            // Per-block event acknowledge for layer 2 message blocks.
            return PFB_AckL2MsgEvent(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2MsgInfo(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx);

        public Boolean PutL2MsgInfo(UInt32 CardHandle, Byte BlkNum, PFB_L2MSG_TX L2MsgTx)
        {
            // PFB_L2MSG_TX is passed by value here, as in SendL2Msg.
            return PFB_PutL2MsgInfo(CardHandle, BlkNum, L2MsgTx);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ActivateL2Msg(UInt32 CardHandle, Byte BlkNum);

        public Boolean ActivateL2Msg(UInt32 CardHandle, Byte BlkNum)
        {
            // Takes only the handle and block number; data and header must already be in place
            // through the Put calls.
            return PFB_ActivateL2Msg(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_InitL2SapGlb(UInt32 CardHandle, Boolean DisLed);

        public Boolean InitL2SapGlb(UInt32 CardHandle, Boolean DisLed)
        {
            // Mirrors InitL2MsgGlb for SAP blocks, with DisLed again sent as a 4-byte BOOL.
            return PFB_InitL2SapGlb(CardHandle, DisLed);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_InitL2SapBlk(UInt32 CardHandle, Byte BlkNum, Byte MaxRxLen, Byte MaxTxLen);

        public Boolean InitL2SapBlk(UInt32 CardHandle, Byte BlkNum, Byte MaxRxLen, Byte MaxTxLen)
        {
            // MaxRxLen and MaxTxLen are bytes, so each is limited to 255.
            return PFB_InitL2SapBlk(CardHandle, BlkNum, MaxRxLen, MaxTxLen);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapMaxRxTxLen(UInt32 CardHandle, Byte BlkNum, ref Byte MaxRxLen, ref Byte MaxTxLen);

        public Boolean GetL2SapMaxRxTxLen(UInt32 CardHandle, Byte BlkNum, ref Byte MaxRxLen, ref Byte MaxTxLen)
        {
            // Both lengths are written back by reference.
            return PFB_GetL2SapMaxRxTxLen(CardHandle, BlkNum, ref MaxRxLen, ref MaxTxLen);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapType(UInt32 CardHandle, Byte BlkNum, ref Byte L2SapType);

        public Boolean GetL2SapType(UInt32 CardHandle, Byte BlkNum, ref Byte L2SapType)
        {
            // The SAP type is one byte written back by reference.
            return PFB_GetL2SapType(CardHandle, BlkNum, ref L2SapType);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapCfg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_CFG L2SapCfg);

        public Boolean GetL2SapCfg(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_CFG L2SapCfg)
        {
            // The SAP configuration struct is read by reference.
            return PFB_GetL2SapCfg(CardHandle, BlkNum, ref L2SapCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2SapCfg(UInt32 CardHandle, Byte BlkNum, PFB_L2SAP_CFG L2SapCfg);

        public Boolean PutL2SapCfg(UInt32 CardHandle, Byte BlkNum, PFB_L2SAP_CFG L2SapCfg)
        {
            // PutL2SapCfg passes its struct by value.
            return PFB_PutL2SapCfg(CardHandle, BlkNum, L2SapCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2SapCntCfg(UInt32 CardHandle, Byte BlkNum, UInt16 SapCntCfg);

        public Boolean PutL2SapCntCfg(UInt32 CardHandle, Byte BlkNum, UInt16 SapCntCfg)
        {
            // The SAP counter configuration is a UInt16, like PutSlvCntCfg.
            return PFB_PutL2SapCntCfg(CardHandle, BlkNum, SapCntCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapSts(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_STS L2SapSts);

        public Boolean GetL2SapSts(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_STS L2SapSts)
        {
            // The SAP status struct is marshalled in and out.
            return PFB_GetL2SapSts(CardHandle, BlkNum, ref L2SapSts);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2SapResponse(UInt32 CardHandle, Byte BlkNum, Byte TxLen, Byte[] TxData);

        public Boolean PutL2SapResponse(UInt32 CardHandle, Byte BlkNum, Byte TxLen, Byte[] TxData)
        {
            // Here the length travels as TxLen, a byte, so a response is at most 255 bytes, and
            // TxData must hold TxLen of them.
            return PFB_PutL2SapResponse(CardHandle, BlkNum, TxLen, TxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapRequest(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_STS L2SapSts, Byte[] RxData);

        public Boolean GetL2SapRequest(UInt32 CardHandle, Byte BlkNum, ref PFB_L2SAP_STS L2SapSts, Byte[] RxData)
        {
            // Status comes back through the ref struct, while request bytes land in the pinned
            // RxData array. No length is passed with RxData.
            return PFB_GetL2SapRequest(CardHandle, BlkNum, ref L2SapSts, RxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapRxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetL2SapRxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Same byte-sized Ofs/Len limits as the other data calls, applied to SAP block BlkNum.
            return PFB_GetL2SapRxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetL2SapTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean GetL2SapTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Reads back the SAP transmit area.
            return PFB_GetL2SapTxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutL2SapTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf);

        public Boolean PutL2SapTxData(UInt32 CardHandle, Byte BlkNum, Byte Ofs, Byte Len, Byte[] DataBuf)
        {
            // Writes into the SAP transmit area with byte-sized Ofs and Len.
            return PFB_PutL2SapTxData(CardHandle, BlkNum, Ofs, Len, DataBuf);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckL2SapEvent(UInt32 CardHandle, Byte BlkNum);

        public Boolean AckL2SapEvent(UInt32 CardHandle, Byte BlkNum)
        {
            // Per-SAP-block event acknowledge.
            return PFB_AckL2SapEvent(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckL2SapError(UInt32 CardHandle, Byte BlkNum);

        public Boolean AckL2SapError(UInt32 CardHandle, Byte BlkNum)
        {
            // Per-SAP-block error acknowledge.
            return PFB_AckL2SapError(CardHandle, BlkNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ActivateL2SapAcyclic(UInt32 CardHandle, Byte BlkNum, Byte BuffNum);

        public Boolean ActivateL2SapAcyclic(UInt32 CardHandle, Byte BlkNum, Byte BuffNum)
        {
            // BuffNum is forwarded as a raw byte, alongside the block number.
            return PFB_ActivateL2SapAcyclic(CardHandle, BlkNum, BuffNum);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMC2SlaveCfg(UInt32 CardHandle, PFB_MC2_SLV_CFG Mc2SlaveCfg);

        public Boolean PutMC2SlaveCfg(UInt32 CardHandle, PFB_MC2_SLV_CFG Mc2SlaveCfg)
        {
            // PFB_MC2_SLV_CFG is passed by value, so the native side works on a copy.
            return PFB_PutMC2SlaveCfg(CardHandle, Mc2SlaveCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMC2SlaveCfg(UInt32 CardHandle, ref PFB_MC2_SLV_CFG Mc2SlaveCfg, Byte[] GlbDPMsgBlk);

        public Boolean GetMC2SlaveCfg(UInt32 CardHandle, ref PFB_MC2_SLV_CFG Mc2SlaveCfg, Byte[] GlbDPMsgBlk)
        {
            // The configuration comes back by ref, and GlbDPMsgBlk is pinned so the DLL can write
            // into it directly. Its required length is not stated here.
            return PFB_GetMC2SlaveCfg(CardHandle, ref Mc2SlaveCfg, GlbDPMsgBlk);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMC2SlaveRd(UInt32 CardHandle, Byte DstStn, Byte RdArea, ref PFB_MC2_SLV_RD Mc2SlaveRd, Byte[] RxData);

        public Boolean GetMC2SlaveRd(UInt32 CardHandle, Byte DstStn, Byte RdArea, ref PFB_MC2_SLV_RD Mc2SlaveRd, Byte[] RxData)
        {
            // DstStn and RdArea are raw bytes, and results land in the ref struct and the pinned
            // RxData. The MC2_SLV_* constants are bytes too, but this method does not use them.
            return PFB_GetMC2SlaveRd(CardHandle, DstStn, RdArea, ref Mc2SlaveRd, RxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMC2SlaveError(UInt32 CardHandle);

        public Boolean AckMC2SlaveError(UInt32 CardHandle)
        {
            // Takes only the card handle.
            return PFB_AckMC2SlaveError(CardHandle);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMC2SlaveEvent(UInt32 CardHandle);

        public Boolean AckMC2SlaveEvent(UInt32 CardHandle)
        {
            // Takes only the card handle, like AckMC2SlaveError.
            return PFB_AckMC2SlaveEvent(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_SetMC2SlaveAddr(UInt32 CardHandle, Byte DstStn, Byte RdArea, PFB_MC2_SETSLV_ADDR Mc2SetSlaveAddr, Byte[] TxData);

        public Boolean SetMC2SlaveAddr(UInt32 CardHandle, Byte DstStn, Byte RdArea, PFB_MC2_SETSLV_ADDR Mc2SetSlaveAddr, Byte[] TxData)
        {
            // The address-setting struct is passed by value and the extra bytes go through the
            // pinned TxData.
            return PFB_SetMC2SlaveAddr(CardHandle, DstStn, RdArea, Mc2SetSlaveAddr, TxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMC2MasterCfg(UInt32 CardHandle, PFB_MC2_MASTER_CFG Mc2MasterCfg);

        public Boolean PutMC2MasterCfg(UInt32 CardHandle, PFB_MC2_MASTER_CFG Mc2MasterCfg)
        {
            // The master configuration is passed by value.
            return PFB_PutMC2MasterCfg(CardHandle, Mc2MasterCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMC2MasterCfg(UInt32 CardHandle, ref PFB_MC2_MASTER_CFG Mc2MasterCfg);

        public Boolean GetMC2MasterCfg(UInt32 CardHandle, ref PFB_MC2_MASTER_CFG Mc2MasterCfg)
        {
            // Reads the master configuration back by ref.
            return PFB_GetMC2MasterCfg(CardHandle, ref Mc2MasterCfg);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMC2MasterBlock(UInt32 CardHandle, ref PFB_MC2_MASTER_BLK Mc2MasterBlk);

        public Boolean GetMC2MasterBlock(UInt32 CardHandle, ref PFB_MC2_MASTER_BLK Mc2MasterBlk)
        {
            // The master block struct is filled by reference.
            return PFB_GetMC2MasterBlock(CardHandle, ref Mc2MasterBlk);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetMC2MasterRxData(UInt32 CardHandle, ref PFB_MC2_MASTER_RD Mc2MasterRd, Byte[] RxData);

        public Boolean GetMC2MasterRxData(UInt32 CardHandle, ref PFB_MC2_MASTER_RD Mc2MasterRd, Byte[] RxData)
        {
            // The read descriptor is passed by ref, so it can be updated, and data lands in the
            // pinned RxData.
            return PFB_GetMC2MasterRxData(CardHandle, ref Mc2MasterRd, RxData);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PutMC2MasterTxData(UInt32 CardHandle, Byte DstStn, PFB_MC2_MASTER_WRT Mc2MasterWrt, Byte[] TxDatat);

        public Boolean PutMC2MasterTxData(UInt32 CardHandle, Byte DstStn, PFB_MC2_MASTER_WRT Mc2MasterWrt, Byte[] TxDatat)
        {
            // The data parameter is spelled TxDatat in both declarations, which matters only for
            // named arguments.
            return PFB_PutMC2MasterTxData(CardHandle, DstStn, Mc2MasterWrt, TxDatat);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMC2MasterError(UInt32 CardHandle);

        public Boolean AckMC2MasterError(UInt32 CardHandle)
        {
            // Takes only the card handle.
            return PFB_AckMC2MasterError(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_AckMC2MasterEvent(UInt32 CardHandle);

        public Boolean AckMC2MasterEvent(UInt32 CardHandle)
        {
            // Takes only the card handle.
            return PFB_AckMC2MasterEvent(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_LoadDriver(String DriverName);

        public Boolean LoadDriver(String DriverName)
        {
            // DriverName is sent as an ANSI string. No card handle is involved.
            return PFB_LoadDriver(DriverName);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_FreeDriver();

        public Boolean FreeDriver()
        {
            // Takes no arguments at all. Any open handles are not tracked or released by this
            // class.
            return PFB_FreeDriver();
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_DriverVersion(StringBuilder Buffer, ref UInt16 Version, UInt32 Size);

        public Boolean DriverVersion(StringBuilder Buffer, ref UInt16 Version, UInt32 Size)
        {
            // Same buffer rules as Version: the StringBuilder's Capacity must cover Size
            // characters.
            return PFB_DriverVersion(Buffer, ref Version, Size);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Readbyte(UInt32 CardHandle, UInt32 Offset, ref Byte Buffer);

        public Boolean Readbyte(UInt32 CardHandle, UInt32 Offset, ref Byte Buffer)
        {
            // Offset is a UInt32, unlike GetMem's UInt16, so it can address beyond 65535. The byte
            // read comes back through Buffer.
            return PFB_Readbyte(CardHandle, Offset, ref Buffer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Writebyte(UInt32 CardHandle, UInt32 Offset, Byte Data);

        public Boolean Writebyte(UInt32 CardHandle, UInt32 Offset, Byte Data)
        {
            // Writes one byte at Offset without any page argument. The Page variants below add
            // one.
            return PFB_Writebyte(CardHandle, Offset, Data);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Reauint(UInt32 CardHandle, UInt32 Offset, ref UInt16 Buffer);

        public Boolean Reauint(UInt32 CardHandle, UInt32 Offset, ref UInt16 Buffer)
        {
            // Reads a UInt16 at Offset; the name Reauint is used as it stands in both
            // declarations.
            return PFB_Reauint(CardHandle, Offset, ref Buffer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_Writeushort(UInt32 CardHandle, UInt32 Offset, ushort Data);

        public Boolean Writeushort(UInt32 CardHandle, UInt32 Offset, ushort Data)
        {
            // Writes a UInt16 at Offset.
            return PFB_Writeushort(CardHandle, Offset, Data);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ReadBlock(UInt32 CardHandle, UInt32 Offset, Byte[] Block, UInt32 Size);

        public Boolean ReadBlock(UInt32 CardHandle, UInt32 Offset, byte[] Block, UInt32 Size)
        {
            // Size is a UInt32 and is not compared with Block.Length. Block is pinned so native
            // writes go straight into it.
            return PFB_ReadBlock(CardHandle, Offset, Block, Size);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_WriteBlock(UInt32 CardHandle, UInt32 Offset, Byte[] Block, UInt32 Size);

        public Boolean WriteBlock(UInt32 CardHandle, UInt32 Offset, byte[] Block, UInt32 Size)
        {
            // Writes Size bytes from the pinned Block.
            return PFB_WriteBlock(CardHandle, Offset, Block, Size);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ReadBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, ref Byte Buffer);

        public Boolean ReadBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, ref Byte Buffer)
        {
            // Bit is a UInt32 and the bit's value comes back as a byte through Buffer.
            return PFB_ReadBit(CardHandle, Offset, Bit, ref Buffer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_WriteBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Data);

        /// <summary>
        /// Data is a byte, so the caller chooses which value stands for set and which for clear.
        /// </summary>
        public Boolean WriteBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Data)
        {
            return PFB_WriteBit(CardHandle, Offset, Bit, Data);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ToggleBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit);

        public Boolean ToggleBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit)
        {
            // Takes no data value, only the offset and bit number.
            return PFB_ToggleBit(CardHandle, Offset, Bit);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_ReadHC(UInt32 CardHandle, UInt16 Signal, ref UInt16 Buffer);

        public Boolean ReadHC(UInt32 CardHandle, UInt16 Signal, ref UInt16 Buffer)
        {
            // Signal is a UInt16. A byte constant such as PFB3_CFG_SIGNAL widens to it implicitly.
            return PFB_ReadHC(CardHandle, Signal, ref Buffer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_WriteHC(UInt32 CardHandle, UInt16 Signal, UInt16 Data);

        public Boolean WriteHC(UInt32 CardHandle, UInt16 Signal, UInt16 Data)
        {
            // Writes a UInt16 to the given Signal.
            return PFB_WriteHC(CardHandle, Signal, Data);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_SetAccessTimeout(UInt32 CardHandle, UInt32 Timeout);

        public Boolean SetAccessTimeout(UInt32 CardHandle, UInt32 Timeout)
        {
            // The timeout is a UInt32 forwarded as is. The wrapper keeps no copy of it.
            return PFB_SetAccessTimeout(CardHandle, Timeout);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_GetCardPtr(UInt32 CardHandle, ref IntPtr ThePointer);

        public Boolean GetCardPtr(UInt32 CardHandle, ref IntPtr ThePointer)
        {
            // The pointer comes back through the ref IntPtr. The class keeps no record of pointers
            // handed out, so releasing one through FreeCardPtr depends on the caller passing the
            // same value back.
            return PFB_GetCardPtr(CardHandle, ref ThePointer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_FreeCardPtr(UInt32 CardHandle, IntPtr ThePointer);

        public Boolean FreeCardPtr(UInt32 CardHandle, IntPtr ThePointer)
        {
            // The IntPtr is passed by value and the caller's copy is not cleared afterwards.
            return PFB_FreeCardPtr(CardHandle, ThePointer);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageReadbyte(UInt32 CardHandle, UInt32 Offset, ref Byte Buffer, Byte Page);

        public Boolean PageReadbyte(UInt32 CardHandle, UInt32 Offset, ref Byte Buffer, Byte Page)
        {
            // Page comes last here, whereas GetMem takes it first. Otherwise the call matches
            // Readbyte with a page chosen per call.
            return PFB_PageReadbyte(CardHandle, Offset, ref Buffer, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageWritebyte(UInt32 CardHandle, UInt32 Offset, Byte Data, Byte Page);

        public Boolean PageWritebyte(UInt32 CardHandle, UInt32 Offset, Byte Data, Byte Page)
        {
            // Page-selecting counterpart of Writebyte.
            return PFB_PageWritebyte(CardHandle, Offset, Data, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageReauint(UInt32 CardHandle, UInt32 Offset, ref UInt16 Buffer, Byte Page);

        public Boolean PageReauint(UInt32 CardHandle, UInt32 Offset, ref UInt16 Buffer, Byte Page)
        {
            // Page-selecting counterpart of Reauint.
            return PFB_PageReauint(CardHandle, Offset, ref Buffer, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageWriteushort(UInt32 CardHandle, UInt32 Offset, ushort Data, Byte Page);

        public Boolean PageWriteushort(UInt32 CardHandle, UInt32 Offset, ushort Data, Byte Page)
        {
            // Page-selecting counterpart of Writeushort.
            return PFB_PageWriteushort(CardHandle, Offset, Data, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageReadBlock(UInt32 CardHandle, UInt32 Offset, Byte[] Block, UInt32 Size, Byte Page);

        public Boolean PageReadBlock(UInt32 CardHandle, UInt32 Offset, byte[] Block, UInt32 Size, Byte Page)
        {
            // Same unchecked Size against Block.Length as ReadBlock, with the page added last.
            return PFB_PageReadBlock(CardHandle, Offset, Block, Size, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageWriteBlock(UInt32 CardHandle, UInt32 Offset, Byte[] Block, UInt32 Size, Byte Page);

        public Boolean PageWriteBlock(UInt32 CardHandle, UInt32 Offset, byte[] Block, UInt32 Size, Byte Page)
        {
            // Page-selecting counterpart of WriteBlock.
            return PFB_PageWriteBlock(CardHandle, Offset, Block, Size, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageReadBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, ref Byte Buffer, Byte Page);

        public Boolean PageReadBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, ref Byte Buffer, Byte Page)
        {
            // Page-selecting counterpart of ReadBit.
            return PFB_PageReadBit(CardHandle, Offset, Bit, ref Buffer, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageWriteBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Data, Byte Page);

        public Boolean PageWriteBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Data, Byte Page)
        {
            // Page-selecting counterpart of WriteBit.
            return PFB_PageWriteBit(CardHandle, Offset, Bit, Data, Page);
        }


        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_PageToggleBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Page);

        /// <summary>
        /// Page-selecting counterpart of ToggleBit.
        /// </summary>
        public Boolean PageToggleBit(UInt32 CardHandle, UInt32 Offset, UInt32 Bit, Byte Page)
        {
            return PFB_PageToggleBit(CardHandle, Offset, Bit, Page);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_WaitIrq(UInt32 CardHandle);

        /// <summary>
        /// No timeout is passed, so the call returns only when the native function returns. Any
        /// other thread that needs to stop waiting would call CancelWaitIrq with the same handle.
        /// </summary>
        public Boolean WaitIrq(UInt32 CardHandle)
        {
            return PFB_WaitIrq(CardHandle);
        }

        [System.Runtime.InteropServices.DllImport("PfbMan32.dll", SetLastError = true)]
        static extern Boolean PFB_CancelWaitIrq(UInt32 CardHandle);

        /// <summary>
        /// Takes the same card handle that a pending WaitIrq was given.
        /// </summary>
        public Boolean CancelWaitIrq(UInt32 CardHandle)
        {
            return PFB_CancelWaitIrq(CardHandle);
        }


    }
}
