/*
 * Checks DP data exchange at 500 kbaud, with each test bringing up its own master and slave cards.
 * The first test works from the slave side: it receives the master's output, parameters and
 * configuration check, and sends input and the diagnosis record sent. It also shows how a length
 * mismatch sets an error. The second test works from the master side: global configuration and
 * control, per-slave configuration, data and status, and the failed-slave count as a late slave
 * comes online.
 */
using System.Linq;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class DpTests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;
        const PfbBaudRate Baud = PfbBaudRate.BAUD_500k;

        /// <summary>
        /// Fills all 238 extension bytes with the values 1 to 238, so a read that shifted or
        /// truncated the extension would fail the comparison.
        /// </summary>
        readonly PFB_DP_DIAG_INFO sent = new PFB_DP_DIAG_INFO
        {
            diagSts1 = PfbStatus1.Ext_Diag, diagSts2 = PfbStatus2.DP_Slave, diagSts3 = PfbStatus3.Ext_Diag_Overflow,
            diagMasAddr = 99, diagIdent = 0x1234, diagExtLen = 238,
            diagExtData = Enumerable.Range(1, 238).Select(i => (byte)i).ToArray()
        };

        [Fact]
        public void SlaveGetsItsMastersDataAndSendsItsOwn()
        {
            uint m = Bus.Online("dp-m1", 1, Baud), s = Bus.Online("dp-s1", 20, Baud, PfbIntEna.DP_SLV_EVENT);
            Assert.True(pfb.PutSlvCfg(s, new PFB_SLV_CFG { slvCntCfg = 1, slvRxDataLen = 4, slvTxDataLen = 2 }));
            var cfg = new PFB_MAS_CFG { masCntCfg = PfbMasCtrl.ENABLE, masRxLen = 2, masTxLen = 4 };
            var parm = new PFB_DP_PARM_DATA { parmLen = 2, parmData = new byte[244] };
            var chk = new PFB_DP_CHK_CFG { chkLen = 1, chkData = new byte[244] };
            parm.parmData[1] = 9;
            chk.chkData[0] = 0x21;
            // The master's lengths mirror the slave's (master tx 4 = slave rx 4, master rx 2 =
            // slave tx 2). Parameter byte 1 set to 9 and check byte 0x21 make both recognisable on
            // the slave side.
            Assert.True(pfb.PutMasCfg(m, 20, ref cfg) && pfb.PutMasParmData(m, 20, ref parm) && pfb.PutMasCfgChk(m, 20, ref chk));
            Assert.True(pfb.PutMasTxData(m, 20, 0, 4, new byte[] { 1, 2, 3, 4 }));

            var sts = new PFB_SLV_STS();
            var rx = new byte[4];
            Assert.True(pfb.GetSlvStatus(s, ref sts));
            // After the master's output, the slave reports status 1, one event, requested lengths
            // 4 and 2, and no error. The event is also queued for GetEvent because the slave
            // enabled DP_SLV_EVENT.
            Assert.Equal((1, 1, 4, 2, 0), (sts.slvStatus, sts.slvEvent, sts.slvReqRxDataLen, sts.slvReqTxDataLen, sts.slvError));
            Assert.True(pfb.GetSlvRxData(s, 0, 4, rx));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, rx);
            ushort ev = 0;
            bool more = false;
            Assert.True(pfb.GetEvent(s, ref ev, ref more) && ev == (ushort)PfbIntEna.DP_SLV_EVENT);
            parm = new PFB_DP_PARM_DATA();
            chk = new PFB_DP_CHK_CFG();
            Assert.True(pfb.GetSlvParmData(s, ref parm) && pfb.GetSlvCfgChk(s, ref chk));
            Assert.Equal((2, 9, 1, 0x21), (parm.parmLen, parm.parmData[1], chk.chkLen, chk.chkData[0]));

            Assert.True(pfb.PutSlvTxData(s, 0, 2, new byte[] { 7, 8 }));
            Assert.True(pfb.GetMasRxData(m, 20, 0, 2, rx) && rx[0] == 7 && rx[1] == 8);
            Assert.True(pfb.GetSlvTxData(s, 1, 1, rx) && rx[0] == 8);
            Assert.True(pfb.PutSlvDiagInfo(s, sent));
            var diag = new PFB_DP_DIAG_INFO();
            Assert.True(pfb.GetSlvDiagInfo(s, ref diag));
            Assert.Equal(sent.diagExtData, diag.diagExtData);
            Assert.Equal((sent.diagSts1, sent.diagSts2, sent.diagSts3, 99, 0x1234, 238), (diag.diagSts1, diag.diagSts2, diag.diagSts3, diag.diagMasAddr, diag.diagIdent, diag.diagExtLen));
            // The master sees the same ident and extension, but diagMasAddr reads 1, the master's
            // own station, not the 99 the slave wrote.
            Assert.True(pfb.GetMasDiagInfo(m, 20, ref diag));
            Assert.Equal((1, 0x1234, 238), (diag.diagMasAddr, diag.diagIdent, diag.diagExtData[237]));
            Assert.True(pfb.GetSlvStatus(s, ref sts) && sts.slvDiagEvent == 1);
            Assert.True(pfb.AckSlvEvent(s) && pfb.AckSlvDiagEvent(s) && pfb.GetSlvStatus(s, ref sts));
            Assert.Equal((0, 0), (sts.slvEvent, sts.slvDiagEvent));

            // A master tx length of 3 no longer matches the slave's rx length of 4 and sets
            // slvError. The error stays set after the length is restored, until AckSlvError clears
            // it.
            cfg.masTxLen = 3;
            Assert.True(pfb.PutMasCfg(m, 20, ref cfg) && pfb.GetSlvStatus(s, ref sts) && sts.slvError == 1);
            cfg.masTxLen = 4;
            Assert.True(pfb.PutMasCfg(m, 20, ref cfg) && pfb.GetSlvStatus(s, ref sts) && sts.slvError == 1);
            Assert.True(pfb.AckSlvError(s) && pfb.GetSlvStatus(s, ref sts) && sts.slvError == 0);
            // Offset 2 plus 3 bytes runs past the 4-byte rx area and fails with code 2.
            Assert.False(pfb.GetSlvRxData(s, 2, 3, rx));
            Assert.Equal(2, Bus.Error);
        }

        [Fact]
        public void MasterExchangesDataAndReportsBlockStatus()
        {
            uint m = Bus.Online("dp-m2", 2, Baud, PfbIntEna.DP_MAS_EVENT), s = Bus.Online("dp-s2", 30, Baud);
            Assert.True(pfb.PutSlvCfg(s, new PFB_SLV_CFG { slvCntCfg = 1, slvRxDataLen = 2, slvTxDataLen = 2 }));
            var glb = new PFB_MAS_GLB_CFG { pfbMasCntrlCfg = PfbGlbMasCtrl.RUN_MODE, pfbMasCntrlPage = 5, pfbMasMaxIoCycTme = 100 };
            byte page = 0, cnt = 0, g = 0;
            // PutMasGlbCntrlCfg replaces the RUN_MODE control byte, so the read-back shows ENABLE;
            // control page 5 is reported both in the configuration and by GetMasPage.
            Assert.True(pfb.PutMasGlbCfg(m, ref glb) && pfb.PutMasGlbCntrlCfg(m, (byte)PfbGlbMasCtrl.ENABLE));
            Assert.True(pfb.GetMasGlbCfg(m, ref glb) && pfb.GetMasPage(m, ref page));
            Assert.Equal((PfbGlbMasCtrl.ENABLE, 5, 100, 5), (glb.pfbMasCntrlCfg, glb.pfbMasCntrlPage, glb.pfbMasMaxIoCycTme, page));

            var cfg = new PFB_MAS_CFG { masCntCfg = PfbMasCtrl.ENABLE, masRxLen = 2, masTxLen = 2 };
            Assert.True(pfb.PutMasCfg(m, 30, ref cfg) && pfb.PutMasCfg(m, 31, ref cfg));
            // Adding EVT_UPDTE to station 30's control byte leaves its lengths intact;
            // GetMasCntCfg returns the raw byte.
            Assert.True(pfb.PutMasCntCfg(m, 30, (byte)(PfbMasCtrl.ENABLE | PfbMasCtrl.EVT_UPDTE)));
            Assert.True(pfb.GetMasCfg(m, 30, ref cfg) && pfb.GetMasCntCfg(m, 30, ref cnt));
            Assert.Equal((PfbMasCtrl.ENABLE | PfbMasCtrl.EVT_UPDTE, 2, 0x88), (cfg.masCntCfg, cfg.masTxLen, cnt));

            var data = new byte[2];
            Assert.True(pfb.PutMasTxData(m, 30, 0, 2, new byte[] { 5, 6 }));
            Assert.True(pfb.GetMasTxData(m, 30, 0, 2, data) && data[1] == 6);
            Assert.True(pfb.GetSlvRxData(s, 0, 2, data) && data[0] == 5);
            Assert.False(pfb.PutMasTxData(m, 30, 1, 2, data));
            Assert.Equal(2, Bus.Error);

            var sts = new PFB_MAS_STS();
            ushort ev = 0, failed = 0;
            bool more = false;
            Assert.True(pfb.PutSlvTxData(s, 0, 2, new byte[] { 3, 4 }) && pfb.PutSlvDiagInfo(s, sent));
            // Once the slave posts input and diagnosis, station 30 shows an update event and a
            // diagnosis event. The card's queue holds DP_MAS_EVENT because that interrupt was
            // enabled when it went online.
            Assert.True(pfb.GetEvent(m, ref ev, ref more) && ev == (ushort)PfbIntEna.DP_MAS_EVENT);
            Assert.True(pfb.GetMasSts(m, 30, ref sts));
            Assert.Equal((pfbMasSts.MAS_STS_OK, pfbMasError.NO_ERROR, pfbMasEvt.UPD, pfbDiagEvent.DIAG_UPD), (sts.masStatus, sts.masError, sts.masEvent, sts.masDiagEvent));
            Assert.True(pfb.AckMasEvent(m, 30) && pfb.AckMasDiagEvent(m, 30) && pfb.GetMasSts(m, 30, ref sts));
            Assert.Equal((pfbMasEvt.NO_EVENT, pfbDiagEvent.NO_EVENT), (sts.masEvent, sts.masDiagEvent));

            // Station 31 is configured, but no card answers there: status 0, CFG_FAILURE, input
            // reads fail with code 5, one failed slave, and EVT_SCAN_DONE in the global status.
            Assert.True(pfb.GetMasSts(m, 31, ref sts));
            Assert.Equal(((pfbMasSts)0, pfbMasError.CFG_FAILURE), (sts.masStatus, sts.masError));
            Assert.False(pfb.GetMasRxData(m, 31, 0, 2, data));
            Assert.Equal(5, Bus.Error);
            Assert.True(pfb.GetMasStatusTable(m, ref failed) && failed == 1);
            Assert.True(pfb.GetMasGlbSts(m, ref g) && g == (byte)PfbGlbMasCtrl.EVT_SCAN_DONE);
            Assert.True(pfb.AckMasGlbEvent(m) && pfb.GetMasGlbSts(m, ref g) && g == 0);

            // When a slave at 31 is enabled, the master reports it OK but keeps CFG_FAILURE until
            // AckMasError. After that, the failed count is 0.
            uint late = Bus.Online("dp-s3", 31, Baud);
            Assert.True(pfb.PutSlvCntCfg(late, 1) && pfb.GetMasSts(m, 31, ref sts));
            Assert.Equal((pfbMasSts.MAS_STS_OK, pfbMasError.CFG_FAILURE), (sts.masStatus, sts.masError));
            Assert.True(pfb.AckMasError(m, 31) && pfb.GetMasSts(m, 31, ref sts) && sts.masError == pfbMasError.NO_ERROR);
            Assert.True(pfb.GetMasStatusTable(m, ref failed) && failed == 0);
            Assert.True(pfb.GetMasGlbSts(m, ref g) && g == (byte)pfbMasSts.MAS_STS_OK);
        }
    }
}
