/*
 * Checks the class-2 master calls with three online cards at 3 Mbaud: a class-2 card, a DP master,
 * and a DP slave made by Slave that the DP master polls. The first test reads a slave's input,
 * output, configuration and diagnosis through the class-2 card, then moves the slave from station
 * 20 to 21. The second test points the class-2 card at the DP master and reads its operating
 * state, its data-transfer list and its diagnosis list.
 */
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class Class2Tests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;
        const PfbBaudRate Baud = PfbBaudRate.BAUD_3m;
        readonly byte[] rx = new byte[244];

        /// <summary>
        /// Brings a slave online at stn with 1 output byte and 2 input bytes, and has master poll
        /// it with matching lengths. It stores input 4, 5 and a diagnosis with ident 0x0ABC and one
        /// extended byte 0x77, which the tests read back.
        /// </summary>
        uint Slave(string name, byte stn, uint master)
        {
            uint s = Bus.Online(name, stn, Baud);
            var cfg = new PFB_MAS_CFG { masCntCfg = PfbMasCtrl.ENABLE, masRxLen = 2, masTxLen = 1 };
            var diag = new PFB_DP_DIAG_INFO { diagSts2 = PfbStatus2.DP_Slave, diagIdent = 0x0ABC, diagExtLen = 1, diagExtData = new byte[238] };
            diag.diagExtData[0] = 0x77;
            Assert.True(pfb.PutSlvCfg(s, new PFB_SLV_CFG { slvCntCfg = 1, slvRxDataLen = 1, slvTxDataLen = 2 }) && pfb.PutMasCfg(master, stn, ref cfg));
            Assert.True(pfb.PutSlvTxData(s, 0, 2, new byte[] { 4, 5 }) && pfb.PutSlvDiagInfo(s, diag));
            return s;
        }

        [Fact]
        public void ReadsDpSlavesAndMovesThemToANewStation()
        {
            uint c2 = Bus.Online("mc2s-a", 1, Baud), m = Bus.Online("mc2s-m", 2, Baud);
            Slave("mc2s-s", 20, m);
            var chk = new PFB_DP_CHK_CFG { chkLen = 1, chkData = new byte[244] };
            chk.chkData[0] = 0x21;
            Assert.True(pfb.PutMasCfgChk(m, 20, ref chk) && pfb.PutMasTxData(m, 20, 0, 1, new byte[] { 6 }));
            var cfg = new PFB_MC2_SLV_CFG { lay2mCntCfg = 1, lay2mUpdTime = 300, lay2mDstStn = 20 };
            var slaves = new byte[16];
            // The slave list is a bit list indexed by station: bit 20 is set for the configured
            // slave, and bit 2, the DP master, is clear.
            Assert.True(pfb.PutMC2SlaveCfg(c2, cfg) && pfb.GetMC2SlaveCfg(c2, ref cfg, slaves) && cfg.lay2mUpdTime == 300);
            Assert.True(pfb.TEST_BITLIST(slaves, 20) && !pfb.TEST_BITLIST(slaves, 2));

            var rd = new PFB_MC2_SLV_RD();
            Assert.True(pfb.GetMC2SlaveRd(c2, 20, wPfbMan32.MC2_SLV_RD_IP, ref rd, rx) && rd.lay2mRxLen == 2 && rx[1] == 5);
            Assert.True(pfb.GetMC2SlaveRd(c2, 20, wPfbMan32.MC2_SLV_RD_OP, ref rd, rx) && rd.lay2mRxLen == 1 && rx[0] == 6);
            Assert.True(pfb.GetMC2SlaveRd(c2, 20, wPfbMan32.MC2_SLV_RD_CFG, ref rd, rx) && rd.lay2mRxLen == 1 && rx[0] == 0x21);
            // The diagnosis comes back as 7 bytes, with status 2 at byte 1 and the single extended
            // byte 0x77 at byte 6, and lay2mEvent set to 1.
            Assert.True(pfb.GetMC2SlaveRd(c2, 20, wPfbMan32.MC2_SLV_RD_DIAG, ref rd, rx) && rd.lay2mRxLen == 7);
            Assert.Equal(((byte)PfbStatus2.DP_Slave, 0x77, 1), (rx[1], rx[6], rd.lay2mEvent));
            // 0x3A is not a read kind and fails with code 2; the event from the earlier reads is
            // acknowledged next, so the following check sees lay2mEvent 0.
            Assert.False(pfb.GetMC2SlaveRd(c2, 20, 0x3A, ref rd, rx));
            Assert.Equal(2, Bus.Error);
            Assert.True(pfb.AckMC2SlaveEvent(c2));
            // No slave answers at 21, so the read fails with code 5 and sets lay2mError;
            // AckMC2SlaveError clears it before the next good read reports 0.
            Assert.False(pfb.GetMC2SlaveRd(c2, 21, wPfbMan32.MC2_SLV_RD_IP, ref rd, rx));
            Assert.Equal((5, 1, 0), (Bus.Error, rd.lay2mError, rd.lay2mEvent));
            Assert.True(pfb.AckMC2SlaveError(c2) && pfb.GetMC2SlaveRd(c2, 20, wPfbMan32.MC2_SLV_RD_IP, ref rd, rx) && rd.lay2mError == 0);

            // The move is refused with code 2 while pfbSlvProfiID differs from the slave's ident
            // 0x0ABC. After the move, the DP master finds a slave at 21 and reports CFG_FAILURE
            // for 20.
            var addr = new PFB_MC2_SETSLV_ADDR { pfbNewSlvAddr = 21, pfbSlvProfiID = 0x0ABD };
            Assert.False(pfb.SetMC2SlaveAddr(c2, 20, 0, addr, rx));
            Assert.Equal(2, Bus.Error);
            addr.pfbSlvProfiID = 0x0ABC;
            var cfg21 = new PFB_MAS_CFG { masCntCfg = PfbMasCtrl.ENABLE };
            var sts = new PFB_MAS_STS();
            Assert.True(pfb.SetMC2SlaveAddr(c2, 20, 0, addr, rx) && pfb.PutMasCfg(m, 21, ref cfg21));
            Assert.True(pfb.GetMasSts(m, 21, ref sts) && sts.masStatus == pfbMasSts.MAS_STS_OK);
            Assert.True(pfb.GetMasSts(m, 20, ref sts) && sts.masError == pfbMasError.CFG_FAILURE);
        }

        [Fact]
        public void AsksAndSetsTheStateOfAClassOneMaster()
        {
            uint c2 = Bus.Online("mc2m-a", 5, Baud), m = Bus.Online("mc2m-m", 6, Baud);
            Slave("mc2m-s", 30, m);
            var absent = new PFB_MAS_CFG { masCntCfg = PfbMasCtrl.ENABLE };
            // MASTER_STATUS reads the DP master's state as one byte, first MASTER_C1_STOP; writing
            // MASTER_C1_ON changes it, and the unknown byte 0x12 fails with code 2.
            var cfg = new PFB_MC2_MASTER_CFG { mc2CntCfg = wPfbMan32.MASTER_STATUS, mc2PollTime = 10, mc2DstStn = 6 };
            var rd = new PFB_MC2_MASTER_RD();
            var wrt = new PFB_MC2_MASTER_WRT();
            Assert.True(pfb.PutMasCfg(m, 31, ref absent) && pfb.PutMC2MasterCfg(c2, cfg));
            Assert.True(pfb.GetMC2MasterRxData(c2, ref rd, rx) && rd.mc2RxLen == 1 && rx[0] == wPfbMan32.MASTER_C1_STOP);
            Assert.True(pfb.PutMC2MasterTxData(c2, 6, wrt, new byte[] { wPfbMan32.MASTER_C1_ON }));
            Assert.True(pfb.GetMC2MasterRxData(c2, ref rd, rx) && rx[0] == wPfbMan32.MASTER_C1_ON);
            Assert.False(pfb.PutMC2MasterTxData(c2, 6, wrt, new byte[] { 0x12 }));
            Assert.Equal(2, Bus.Error);

            cfg.mc2CntCfg = wPfbMan32.DATA_XFER_LIST;
            // DATA_XFER_LIST gives a 16-byte station bit list, with bit 30 set for the live slave
            // and bit 31 clear for the configured slave that no card answers. In SYSTEM_DIAGS
            // mode, bit 30 stays set until the DP master acknowledges station 30's diagnosis
            // event.
            Assert.True(pfb.PutMC2MasterCfg(c2, cfg) && pfb.GetMC2MasterRxData(c2, ref rd, rx) && rd.mc2RxLen == 16);
            Assert.True(pfb.TEST_BITLIST(rx, 30) && !pfb.TEST_BITLIST(rx, 31));
            cfg.mc2CntCfg = wPfbMan32.SYSTEM_DIAGS;
            Assert.True(pfb.PutMC2MasterCfg(c2, cfg) && pfb.GetMC2MasterRxData(c2, ref rd, rx) && pfb.TEST_BITLIST(rx, 30));
            Assert.True(pfb.AckMasDiagEvent(m, 30) && pfb.GetMC2MasterRxData(c2, ref rd, rx) && !pfb.TEST_BITLIST(rx, 30));
            var blk = new PFB_MC2_MASTER_BLK();
            Assert.True(pfb.GetMC2MasterBlock(c2, ref blk));
            Assert.Equal((wPfbMan32.SYSTEM_DIAGS, 10, 6, 16, 1, 1, 0), (blk.mc2CntCfg, blk.mc2PollTime, blk.mc2DstStn, blk.mc2RxLen, blk.mc2TxLen, blk.mc2Event, blk.mc2Error));

            // Station 7 has no card, so the read fails with code 5 and sets mc2Error; the error
            // and the event are then acknowledged and read back as 0.
            cfg.mc2DstStn = 7;
            Assert.True(pfb.PutMC2MasterCfg(c2, cfg) && pfb.GetMC2MasterCfg(c2, ref cfg) && cfg.mc2DstStn == 7);
            Assert.False(pfb.GetMC2MasterRxData(c2, ref rd, rx));
            Assert.Equal((5, 1), (Bus.Error, rd.mc2Error));
            Assert.True(pfb.AckMC2MasterError(c2) && pfb.AckMC2MasterEvent(c2) && pfb.GetMC2MasterBlock(c2, ref blk));
            Assert.Equal((0, 0), (blk.mc2Error, blk.mc2Event));
        }
    }
}
