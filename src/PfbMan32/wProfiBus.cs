/*
 * Declares the fixed-layout structures and the flag and code enums that managed code exchanges
 * with a native PROFIBUS card library. Field order, field widths and Pack = 1 together fix every
 * byte offset, with no padding between fields. Byte-backed enums give status, control and error
 * fields a type while still taking one byte each; ushort-backed ones take two. Flags enums are
 * combined with bitwise OR and tested with masks, while the plain enums hold one code at a time,
 * numbered from zero in declaration order.
 */
namespace Quavemex.PfbMan32
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Each member is one bit of the first station-status byte, from bit 0 up to bit 7. A slave
    /// reporting both Station_Not_Ready and Prm_Fault therefore reads 0x02 | 0x40 = 0x42.
    /// </summary>
    [Flags]
    public enum PfbStatus1 : byte
    {
        Zero = 0,
        Station_NonExistant = (1 << 0),
        Station_Not_Ready = (1 << 1),
        Config_Fault = (1 << 2),
        Ext_Diag = (1 << 3),
        Not_Supported = (1 << 4),
        Invalid_Slave_Response = (1 << 5),
        Prm_Fault = (1 << 6),
        Master_Lock = (1 << 7)
    }
    /// <summary>
    /// Bit 6 has no member, so a value with that bit set formats as a plain number rather than as a
    /// list of member names.
    /// </summary>
    [Flags]
    public enum PfbStatus2 : byte
    {
        Zero = 0,
        Prm_Required = (1 << 0),
        Static_Diag = (1 << 1),
        DP_Slave = (1 << 2),
        WD_On = (1 << 3),
        Freeze_Mode = (1 << 4),
        Sync_Mode = (1 << 5),
        Deactivated = (1 << 7)
    }
    /// <summary>
    /// Only bit 7 is named. The lower seven bits of this byte pass through unchanged but cannot be
    /// tested by name.
    /// </summary>
    [Flags]
    public enum PfbStatus3 : byte
    {
        Zero = 0,
        Ext_Diag_Overflow = (1 << 7)
    }

    /// <summary>
    /// 3 bytes: the card state (CARD_OK, PROC_BUSY or CARD_ERROR), the ERR_FLAG_* bits and the
    /// module id (ID_5136_PB_MSLV).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_CARD_STS
    {
        public byte crdStatus;
        public byte crdErrFlags;
        public byte crdId;
    }

    /// <summary>
    /// 6 bytes: three ushort frame counters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_DIAG_CTRS
    {
        public ushort ctrTxFrames;
        public ushort ctrRxFrames;
        public ushort ctrNoRsp;
    }

    /// <summary>
    /// 245 bytes: a length byte and 244 bytes of check-configuration data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_DP_CHK_CFG
    {
        public byte chkLen;
        /// <summary>
        /// ByValArray embeds all 244 bytes inline after chkLen. The default value of this struct
        /// leaves the array null, and the marshaler expects 244 elements here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        public byte[] chkData;
    }

    /// <summary>
    /// 245 bytes: diagIdent sits at offset 4 and diagExtLen at 6, so the extended diagnosis
    /// starts at offset 7 and holds MAX_EXT_DIAG_LEN bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_DP_DIAG_INFO
    {
        /// <summary>
        /// The three status bytes sit at offsets 0, 1 and 2, typed as the flag enums so that single
        /// bits can be tested with masks.
        /// </summary>
        public PfbStatus1 diagSts1;
        public PfbStatus2 diagSts2;
        public PfbStatus3 diagSts3;
        public byte diagMasAddr;
        public ushort diagIdent;
        public byte diagExtLen;
        /// <summary>
        /// The size comes from the shared constant rather than a literal, so the marshaled size of
        /// this struct follows that constant.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = wPfbMan32.MAX_EXT_DIAG_LEN)]
        public byte[] diagExtData;
    }

    /// <summary>
    /// 245 bytes: a length byte and 244 bytes of parameter data.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_DP_PARM_DATA
    {
        public byte parmLen;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 244)]
        public byte[] parmData;
    }

    /// <summary>
    /// 4 bytes: two ushorts, at offsets 0 and 2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_L2MSG_CFG
    {
        public ushort lay2mCntCfg;
        public ushort lay2mTimeOut;
    }

    /// <summary>
    /// Six one-byte fields in declaration order make 6 bytes, so lay2mRxLen is the last byte, at
    /// offset 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_L2MSG_STS
    {
        public byte lay2mState;
        public byte lay2mStatus;
        public byte lay2mError;
        public byte lay2mEvent;
        public byte lay2mRspStatus;
        public byte lay2mRxLen;
    }

    /// <summary>
    /// Five bytes in all, with lay2mTxLen at offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_L2MSG_TX
    {
        public byte lay2mDstStn;
        public byte lay2mDstSap;
        public byte lay2mSrcSap;
        public byte lay2mFrmCntrl;
        public byte lay2mTxLen;
    }

    /// <summary>
    /// 13 bytes: lay2sCntCfg at offset 2, lay2sTimeOut at 4, lay2sFrmCntrl at 6, then
    /// lay2sRxDataOfs at 7 and lay2sTxDataOfs at 9. The last two are unaligned ushorts, which Pack
    /// = 1 allows. The two page bytes sit at 11 and 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_L2SAP_CFG
    {
        public byte lay2sStn;
        public byte lay2sSap;
        public ushort lay2sCntCfg;
        public ushort lay2sTimeOut;
        public byte lay2sFrmCntrl;
        public ushort lay2sRxDataOfs;
        public ushort lay2sTxDataOfs;
        public byte lay2sRxDataPage;
        public byte lay2sTxDataPage;
    }

    /// <summary>
    /// Nine one-byte fields, 9 bytes, with lay2sRxLen at offset 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_L2SAP_STS
    {
        public byte lay2sStn;
        public byte lay2sSap;
        public byte lay2sSrcSap;
        public byte lay2sStatus;
        public byte lay2sError;
        public byte lay2sEvent;
        public byte lay2sSrcStn;
        public byte lay2sRspStatus;
        public byte lay2sRxLen;
    }

    /// <summary>
    /// 3 bytes: the PfbMasCtrl byte, then the input and output lengths.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MAS_CFG
    {
        /// <summary>
        /// PfbMasCtrl is byte-backed, so control bits such as ENABLE | FAIL_SAFE = 0x90 fill
        /// exactly the first byte.
        /// </summary>
        public PfbMasCtrl masCntCfg;
        public byte masRxLen;
        public byte masTxLen;
    }

    /// <summary>
    /// 8 bytes: four single bytes, then the two cycle-time ushorts at offsets 4 and 6.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MAS_GLB_CFG
    {
        /// <summary>
        /// U1 matches the enum's own byte backing, keeping this field one byte wide.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public PfbGlbMasCtrl pfbMasCntrlCfg;
        public byte pfbMasCntrlPage;
        public byte pfbMasRxPage;
        public byte pfbMasTxPage;
        public ushort pfbMasMaxIoCycTme;
        public ushort pfbMasMinIoCycTme;
    }

    /// <summary>
    /// All four enums are byte-backed, so the struct is 5 bytes and masExtErrInfo sits at offset 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MAS_STS
    {
        public pfbMasSts masStatus;
        public pfbMasError masError;
        public pfbMasEvt masEvent;
        public pfbDiagEvent masDiagEvent;
        public byte masExtErrInfo;
    }

    /// <summary>
    /// 13 bytes: eight single bytes, then mc2PollTime at offset 8, mc2PollLimit at 10 and mc2DstStn
    /// at 12.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_MASTER_BLK
    {
        public byte mc2CntCfg;
        public byte mc2State;
        public byte mc2Status;
        public byte mc2Error;
        public byte mc2Event;
        public byte mc2RspSts;
        public byte mc2TxLen;
        public byte mc2RxLen;
        public ushort mc2PollTime;
        public ushort mc2PollLimit;
        public byte mc2DstStn;
    }

    /// <summary>
    /// 6 bytes. Without padding, mc2PollTime lands unaligned at offset 1, mc2PollLimit at 3 and
    /// mc2DstStn at 5.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_MASTER_CFG
    {
        public byte mc2CntCfg;
        public ushort mc2PollTime;
        public ushort mc2PollLimit;
        public byte mc2DstStn;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_MASTER_RD
    {
        public byte mc2State;
        public byte mc2Status;
        public byte mc2Error;
        public byte mc2Event;
        public byte mc2RspSts;
        public byte mc2RxLen;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_MASTER_WRT
    {
        public byte mc2State;
        public byte mc2Status;
        public byte mc2Error;
        public byte mc2Event;
        public byte mc2RspSts;
        public byte mc2TxLen;
    }

    /// <summary>
    /// 10 bytes: pfbSlvProfiID at offset 6, then pfbSlvNoAddrChg at 8 and pfbRemDataLen at 9.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_SETSLV_ADDR
    {
        public byte lay2mState;
        public byte lay2mStatus;
        public byte lay2mError;
        public byte lay2mEvent;
        public byte lay2mRspStatus;
        public byte pfbNewSlvAddr;
        public ushort pfbSlvProfiID;
        public byte pfbSlvNoAddrChg;
        public byte pfbRemDataLen;
    }

    /// <summary>
    /// 9 bytes: lay2mUpdTime at offset 1 and lay2mErrTime at 3, both unaligned, then the four
    /// station, SAP and frame-control bytes at 5 through 8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_SLV_CFG
    {
        public byte lay2mCntCfg;
        public ushort lay2mUpdTime;
        public ushort lay2mErrTime;
        public byte lay2mDstStn;
        public byte lay2mDstSap;
        public byte lay2mSrcSap;
        public byte lay2mFrmCntrl;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_MC2_SLV_RD
    {
        public byte lay2mState;
        public byte lay2mStatus;
        public byte lay2mError;
        public byte lay2mEvent;
        public byte lay2mRspStatus;
        public byte lay2mRxLen;
    }

    /// <summary>
    /// 6 bytes: the two byte fields come first, so the two ushort enums sit at offsets 2 and 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_NET_CFG
    {
        public byte netStnAddr;
        public PfbBaudRate netBaudRate;
        public PfbEvtEna netEvtEna;
        public PfbIntEna netIntEna;
    }

    /// <summary>
    /// 4 bytes, with the two length bytes at offsets 2 and 3.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_SLV_CFG
    {
        public ushort slvCntCfg;
        public byte slvRxDataLen;
        public byte slvTxDataLen;
    }

    /// <summary>
    /// 8 bytes, with the six status and length bytes at offsets 2 through 7.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_SLV_STS
    {
        public ushort slvCntCfg;
        public byte slvStatus;
        public byte slvError;
        public byte slvEvent;
        public byte slvDiagEvent;
        public byte slvReqRxDataLen;
        public byte slvReqTxDataLen;
    }

    /// <summary>
    /// 33 bytes: two 16-byte station bitmaps in the TEST_BITLIST layout, then SET_BIT or CLEAR_BIT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PFB_STN_LST
    {
        /// <summary>
        /// Each bitmap is embedded inline as 16 bytes, so stnPassive starts at offset 16 and
        /// stnChange at 32. A default instance leaves both arrays null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] stnActive;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] stnPassive;
        public byte stnChange;
    }

    /// <summary>
    /// No explicit values are given, so the byte sent is the position in this list: BAUD_9k6 is 0,
    /// BAUD_1m5 is 6 and BAUD_12m is 9.
    /// </summary>
    public enum PfbBaudRate : byte
    {
        BAUD_9k6,
        BAUD_19k2,
        BAUD_93k75,
        BAUD_187k5,
        BAUD_500k,
        BAUD_750k,
        BAUD_1m5,
        BAUD_3m,
        BAUD_6m,
        BAUD_12m
    }

    /// <summary>
    /// These two bits equal the lowest two of PfbIntEna, but the types are separate, so moving a
    /// value between them needs a cast.
    /// </summary>
    [Flags]
    public enum PfbEvtEna : ushort
    {
        ZERO = 0x0,
        LAS_CHANGE = 0x0001,
        BUS_ERROR = 0x0002
    }

    /// <summary>
    /// Bit 0x01 has no member. RUN_MODE | ENABLE, for example, gives 0x0A.
    /// </summary>
    [Flags]
    public enum PfbGlbMasCtrl : byte
    {
        ZERO = 0x00,
        RUN_MODE = 0x02,
        USR_OFS = 0x04,
        ENABLE = 0x08,
        DIS_LED = 0x10,
        HOLD_INTR = 0x20,
        EVT_SCAN_DONE = 0x40,
        ADDR_ASIGNED = 0x80
    }

    [Flags]
    public enum PfbIntEna : ushort
    {
        ZERO = 0x0,
        LAS_CHANGE = 0x0001,
        BUS_ERROR = 0x0002,
        DP_MAS_EVENT = 0x0004,
        DP_SLV_EVENT = 0x0008,
        LY2M_EVENT = 0x0010,
        LY2S_EVENT = 0x0020
    }

    /// <summary>
    /// Flags here are one bit each in the low five bits, so options combine freely, for example
    /// SS_RELOAD | SS_EMBEDDED = 0x0006.
    /// </summary>
    [Flags]
    public enum PfbLoad : ushort
    {
        ZERO = 0x00,
        SS_REPLACE = 0x0001,
        SS_RELOAD = 0x0002,
        SS_EMBEDDED = 0x0004,
        SS_GO_OFF_ONCLOSE = 0x0008,
        SS_STAY_RUN_ONCLOSE = 0x0010
    }

    [Flags]
    public enum PfbMasCtrl : byte
    {
        ZERO = 0x00,
        IGNORE_STS = 0x01,
        EVT_RX_CHG = 0x02,
        RX_BYTE_SWAP = 0x04,
        EVT_UPDTE = 0x08,
        FAIL_SAFE = 0x10,
        TX_BYTE_SWAP = 0x40,
        ENABLE = 0x80
    }

    /// <summary>
    /// SS_OVERLAP is bit 14, well above the low five bits used by the other members.
    /// </summary>
    [Flags]
    public enum PfbShare : ushort
    {
        ZERO = 0x0000,
        SS_WRITE = 0x0001,
        SS_XWRITE = 0x0002,
        SS_HCONTROL = 0x0004,
        SS_CARDIRQ = 0x0008,
        SS_APPIRQ = 0x0010,
        SS_OVERLAP = 0x4000
    }

    /// <summary>
    /// A plain code, not a flag set: 0 means NO_EVENT and 1 means DIAG_UPD.
    /// </summary>
    public enum pfbDiagEvent : byte
    {
        NO_EVENT,
        DIAG_UPD
    }

    /// <summary>
    /// Codes run from NO_ERROR = 0 to DDSC_ENABLE = 13 in declaration order, and exactly one code
    /// is held at a time.
    /// </summary>
    public enum pfbMasError : byte
    {
        NO_ERROR,
        CFG_FAILURE,
        SLV_ID_MISMATCH,
        DATA_UPD_FAILURE,
        CFG_DIAG_READ_FAILURE,
        CFG_DIAG_STS1_ERR,
        CFG_DIAG_STS2_ERR,
        UPD_DIAG_STS1_ERR,
        UPD_DIAG_STS2_ERR,
        CFG_STN_MISMATCH,
        IO_CYC_TOUT,
        SLV_WD_OFF,
        DDSC_RESRC_ALLOC,
        DDSC_ENABLE
    }

    /// <summary>
    /// Codes run from 0 to 3 in order; DDSC_MAXSET is 3.
    /// </summary>
    public enum pfbMasEvt : byte
    {
        NO_EVENT,
        UPD,
        RX_DATA_CHG,
        DDSC_MAXSET
    }

    /// <summary>
    /// There is no zero member, so the default value 0 formats as a number. Test the single bit
    /// with (masStatus &amp; MAS_STS_OK) != 0.
    /// </summary>
    [Flags]
    public enum pfbMasSts : byte
    {
        MAS_STS_OK = 0x80
    }
}
