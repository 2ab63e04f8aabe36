/*
 * Checks layer-2 messaging at 750 kbaud, where message blocks on one card send requests to SAP
 * blocks on another, which answer with the response they hold. The tests cover block sizes,
 * message block states, the send, trigger and activate paths, SAP request handling, and frame
 * counters.
 */
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class Layer2Tests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;
        const PfbBaudRate Baud = PfbBaudRate.BAUD_750k;
        readonly byte[] rx = new byte[8];

        /// <summary>
        /// Sets up SAP block blk with 4-byte rx and tx areas on sap, and stores response as the
        /// answer to requests.
        /// </summary>
        void Sap(uint card, byte blk, byte sap, params byte[] response)
        {
            Assert.True(pfb.InitL2SapBlk(card, blk, 4, 4) && pfb.PutL2SapCfg(card, blk, new PFB_L2SAP_CFG { lay2sSap = sap }));
            Assert.True(pfb.PutL2SapResponse(card, blk, (byte)response.Length, response));
        }

        /// <summary>
        /// A block must be both initialised and opened to send; sending on an only-initialised
        /// block fails with code 2.
        /// </summary>
        void Msg(uint card, byte blk) => Assert.True(pfb.InitL2MsgBlk(card, blk, 8, 8) && pfb.OpenL2MsgBlk(card, blk));

        static PFB_L2MSG_TX To(byte stn, byte sap, byte len) => new PFB_L2MSG_TX { lay2mDstStn = stn, lay2mDstSap = sap, lay2mSrcSap = 9, lay2mTxLen = len };

        [Fact]
        public void MessagesBringBackTheResponseOfTheSapTheyReach()
        {
            uint a = Bus.Online("l2m-a", 1, Baud, PfbIntEna.BUS_ERROR), b = Bus.Online("l2m-b", 2, Baud);
            Sap(b, 0, 40, 0xAA, 0xBB);
            ushort glb = 0;
            byte state = 9, maxRx = 0, maxTx = 0;
            // InitL2MsgGlb with true sets DIS_LED beside ENABLE in the global control word, while
            // InitL2SapGlb with false sets ENABLE alone.
            Assert.True(pfb.InitL2MsgGlb(a, true) && pfb.GetL2GlbCntrl(a, ref glb));
            Assert.Equal((ushort)(PfbGlbMasCtrl.ENABLE | PfbGlbMasCtrl.DIS_LED), glb);
            Assert.True(pfb.InitL2MsgBlk(a, 3, 8, 6) && pfb.GetL2MsgMaxRxTxLen(a, 3, ref maxRx, ref maxTx) && maxRx == 8 && maxTx == 6);
            var cfg = new PFB_L2MSG_CFG { lay2mCntCfg = 1, lay2mTimeOut = 500 };
            var back = new PFB_L2MSG_CFG();
            Assert.True(pfb.PutL2MsgCfg(a, 3, cfg) && pfb.GetL2MsgCfg(a, 3, ref back));
            Assert.Equal(cfg, back);

            var sts = new PFB_L2MSG_STS();
            Assert.False(pfb.SendL2Msg(a, 3, To(2, 40, 3), new byte[] { 1, 2, 3 }));
            Assert.Equal(2, Bus.Error);
            // Block state reads 1 after opening or acknowledging, 2 once a reply arrives, and 0
            // after closing.
            Assert.True(pfb.OpenL2MsgBlk(a, 3) && pfb.GetL2MsgState(a, 3, ref state) && state == 1);
            Assert.True(pfb.SendL2MsgWaitForReply(a, 3, To(2, 40, 3), new byte[] { 1, 2, 3 }, ref sts, rx, 100));
            Assert.Equal((2, 0xAA, 0xBB, 1), (sts.lay2mRxLen, rx[0], rx[1], sts.lay2mEvent));
            Assert.True(pfb.GetL2MsgState(a, 3, ref state) && state == 2 && pfb.GetL2GlbSts(a, ref glb));
            Assert.Equal((ushort)PfbIntEna.LY2M_EVENT, glb);
            Assert.True(pfb.AckL2MsgEvent(a, 3) && pfb.GetL2MsgState(a, 3, ref state) && state == 1);

            // The new one-byte response becomes the next answer, fetched by writing tx data,
            // calling TrigL2Msg and then GetL2MsgReply; the SAP's rx area holds the request 9, 8.
            Assert.True(pfb.PutL2SapResponse(b, 0, 1, new byte[] { 0xCC }));
            Assert.True(pfb.PutL2MsgTxData(a, 3, 0, 2, new byte[] { 9, 8 }) && pfb.GetL2MsgTxData(a, 3, 1, 1, rx) && rx[0] == 8);
            var hdr = To(2, 40, 2);
            Assert.True(pfb.TrigL2Msg(a, 3, ref hdr) && pfb.GetL2MsgReply(a, 3, ref sts, rx, 100));
            Assert.True(sts.lay2mRxLen == 1 && pfb.GetL2MsgRxData(a, 3, 0, 1, rx) && rx[0] == 0xCC);
            Assert.True(pfb.GetL2SapRxData(b, 0, 0, 2, rx) && rx[0] == 9 && rx[1] == 8);
            // PutL2MsgInfo stores the header, and ActivateL2Msg sends the tx area, so the SAP
            // receives the single byte 7.
            Assert.True(pfb.PutL2MsgInfo(a, 3, To(2, 40, 1)) && pfb.PutL2MsgTxData(a, 3, 0, 1, new byte[] { 7 }) && pfb.ActivateL2Msg(a, 3));
            var sap = new PFB_L2SAP_STS();
            Assert.True(pfb.GetL2SapSts(b, 0, ref sap) && sap.lay2sRxLen == 1 && pfb.GetL2SapRxData(b, 0, 0, 1, rx) && rx[0] == 7);

            ushort ev = 0;
            bool more = false;
            // SendL2Msg returns once the request is sent. The missing station 99 shows up at
            // GetL2MsgReply as code 5 with lay2mError 1, and BUS_ERROR is queued because card a
            // enabled it.
            Assert.True(pfb.SendL2Msg(a, 3, To(99, 40, 1), rx));
            Assert.False(pfb.GetL2MsgReply(a, 3, ref sts, rx, 100));
            Assert.Equal(5, Bus.Error);
            Assert.Equal(1, sts.lay2mError);
            Assert.True(pfb.GetEvent(a, ref ev, ref more) && ev == (ushort)PfbIntEna.BUS_ERROR);
            Assert.True(pfb.CloseL2MsgBlk(a, 3) && pfb.GetL2MsgState(a, 3, ref state) && state == 0);
        }

        [Fact]
        public void SapsTakeRequestsAndActivateTheirResponse()
        {
            uint a = Bus.Online("l2s-a", 3, Baud), b = Bus.Online("l2s-b", 4, Baud, PfbIntEna.LY2S_EVENT);
            byte type = 9, maxRx = 0, maxTx = 0;
            ushort glb = 0;
            // The SAP block type follows its sizes: 0 before init, 1 with rx only, 2 with both rx
            // and tx.
            Assert.True(pfb.GetL2SapType(b, 1, ref type) && type == 0);
            Assert.True(pfb.InitL2SapGlb(b, false) && pfb.GetL2GlbCntrl(b, ref glb) && glb == (ushort)PfbGlbMasCtrl.ENABLE);
            Assert.True(pfb.InitL2SapBlk(b, 1, 4, 0) && pfb.GetL2SapType(b, 1, ref type) && type == 1);
            Assert.True(pfb.InitL2SapBlk(b, 1, 4, 3) && pfb.GetL2SapType(b, 1, ref type) && type == 2);
            Assert.True(pfb.GetL2SapMaxRxTxLen(b, 1, ref maxRx, ref maxTx) && maxRx == 4 && maxTx == 3);
            var cfg = new PFB_L2SAP_CFG { lay2sSap = 50, lay2sTimeOut = 7, lay2sRxDataOfs = 0x1234 };
            Assert.True(pfb.PutL2SapCfg(b, 1, cfg) && pfb.PutL2SapCntCfg(b, 1, 3) && pfb.GetL2SapCfg(b, 1, ref cfg));
            Assert.Equal((50, 3, 7, 0x1234), (cfg.lay2sSap, cfg.lay2sCntCfg, cfg.lay2sTimeOut, cfg.lay2sRxDataOfs));

            var req = new PFB_L2SAP_STS();
            // Before any request arrives, GetL2SapRequest fails with code 4.
            Assert.False(pfb.GetL2SapRequest(b, 1, ref req, rx));
            Assert.Equal(4, Bus.Error);
            Assert.True(pfb.PutL2SapTxData(b, 1, 0, 2, new byte[] { 1, 2 }) && pfb.PutL2SapTxData(b, 1, 2, 1, new byte[] { 3 }));
            // Activating length 3 makes the three bytes written in two parts the SAP's response.
            Assert.True(pfb.ActivateL2SapAcyclic(b, 1, 3) && pfb.GetL2SapTxData(b, 1, 2, 1, rx) && rx[0] == 3);

            var sts = new PFB_L2MSG_STS();
            Msg(a, 0);
            Assert.True(pfb.SendL2MsgWaitForReply(a, 0, To(4, 50, 2), new byte[] { 7, 8 }, ref sts, rx, 0));
            Assert.Equal((3, 1, 2, 3), (sts.lay2mRxLen, rx[0], rx[1], rx[2]));
            // The request carries station 3, SAP 9 and its two bytes; after AckL2SapEvent it can
            // no longer be fetched.
            Assert.True(pfb.GetL2SapRequest(b, 1, ref req, rx));
            Assert.Equal((3, 9, 2, 1, 7, 8), (req.lay2sSrcStn, req.lay2sSrcSap, req.lay2sRxLen, req.lay2sEvent, rx[0], rx[1]));
            ushort ev = 0;
            bool more = false;
            Assert.True(pfb.GetEvent(b, ref ev, ref more) && ev == (ushort)PfbIntEna.LY2S_EVENT);
            Assert.True(pfb.GetL2GlbSts(b, ref glb) && glb == (ushort)PfbIntEna.LY2S_EVENT);
            Assert.True(pfb.AckL2SapEvent(b, 1));
            Assert.False(pfb.GetL2SapRequest(b, 1, ref req, rx));

            // Five bytes exceed the SAP's 4-byte rx area, so the sender gets code 5 and the SAP
            // sets lay2sError until AckL2SapError.
            Assert.False(pfb.SendL2MsgWaitForReply(a, 0, To(4, 50, 5), rx, ref sts, rx, 0));
            Assert.Equal(5, Bus.Error);
            Assert.True(pfb.GetL2SapSts(b, 1, ref req) && req.lay2sError == 1);
            Assert.True(pfb.AckL2SapError(b, 1) && pfb.GetL2SapSts(b, 1, ref req) && req.lay2sError == 0);
        }

        [Fact]
        public void CountsRequestsSentReceivedAndUnanswered()
        {
            uint a = Bus.Online("ctr-a", 5, Baud), b = Bus.Online("ctr-b", 6, Baud);
            Sap(b, 0, 60);
            Msg(a, 0);
            var sts = new PFB_L2MSG_STS();
            var ctrs = new PFB_DIAG_CTRS();
            byte changed = 0;
            // Card a counts two sent frames, one unanswered to station 97, and card b counts one
            // received frame. GetCountersSts shows SET_BIT after a change and CLEAR_BIT once
            // GetDiagCounters has read the counters.
            Assert.True(pfb.SendL2MsgWaitForReply(a, 0, To(6, 60, 1), rx, ref sts, rx, 0));
            Assert.True(pfb.SendL2Msg(a, 0, To(97, 60, 1), rx));
            Assert.True(pfb.GetCountersSts(a, ref changed) && changed == wPfbMan32.SET_BIT);
            Assert.True(pfb.GetDiagCounters(a, ref ctrs));
            Assert.Equal((2, 0, 1), (ctrs.ctrTxFrames, ctrs.ctrRxFrames, ctrs.ctrNoRsp));
            Assert.True(pfb.GetCountersSts(a, ref changed) && changed == wPfbMan32.CLEAR_BIT);
            Assert.True(pfb.GetDiagCounters(b, ref ctrs));
            Assert.Equal((0, 1, 0), (ctrs.ctrTxFrames, ctrs.ctrRxFrames, ctrs.ctrNoRsp));
            Assert.True(pfb.InitCounters(a) && pfb.GetDiagCounters(a, ref ctrs));
            Assert.Equal((0, 0, 0), (ctrs.ctrTxFrames, ctrs.ctrRxFrames, ctrs.ctrNoRsp));
        }
    }
}
