/*
 * Checks card sessions, network configuration and configuration files. The first test shows that a
 * name already in use, an empty name or an unknown module id makes OpenCard fail with code 2. It
 * also shows that a closed handle fails with code 1 while the other session keeps working. The
 * other tests step the card status through ONLINE and OFFLINE, and load two kinds of configuration
 * file into card memory.
 */
using System;
using System.IO;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class CardTests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;

        [Fact]
        public void OpensAndClosesCards()
        {
            uint a = 0, b = 0, c = 0;
            // OpenCard fails with code 3 when no driver is loaded, so each test loads it before
            // opening; the result of the load is not checked.
            pfb.LoadDriver(Bus.DriverName());
            Assert.True(pfb.OpenCard(ref a, "session-a", IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, (ushort)0, (ushort)0));
            Assert.True(pfb.OpenCard(ref b, "session-b", IntPtr.Zero, wPfbMan32.PBM_MODULE_ID, PfbShare.SS_WRITE, PfbLoad.ZERO));
            Assert.NotEqual(a, b);
            Assert.False(pfb.OpenCard(ref c, "session-a", IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, (ushort)0, (ushort)0));
            Assert.Equal(2, Bus.Error);
            Assert.False(pfb.OpenCard(ref c, "", IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, (ushort)0, (ushort)0));
            Assert.Equal(2, Bus.Error);
            Assert.False(pfb.OpenCard(ref c, "session-c", IntPtr.Zero, 1234, (ushort)0, (ushort)0));
            Assert.Equal(2, Bus.Error);

            byte page = 0;
            Assert.True(pfb.GetHomePage(a, ref page));
            Assert.True(pfb.SetAccessTimeout(a, 10));
            Assert.True(pfb.CloseCard(a));
            Assert.False(pfb.GetHomePage(a, ref page));
            Assert.Equal(1, Bus.Error);
            Assert.True(pfb.GetHomePage(b, ref page));
            // Closing a frees its name, so session-a opens again, and the new handle differs from
            // the closed one.
            Assert.True(pfb.OpenCard(ref c, "session-a", IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, (ushort)0, (ushort)0));
            Assert.NotEqual(a, c);
        }

        [Fact]
        public void StoresTheNetConfigurationAndGoesOnline()
        {
            uint h = Bus.Open("setup-a");
            var cfg = new PFB_NET_CFG { netStnAddr = 7, netBaudRate = PfbBaudRate.BAUD_1m5, netEvtEna = PfbEvtEna.BUS_ERROR, netIntEna = PfbIntEna.LY2S_EVENT };
            Assert.True(pfb.PutNetCfg(h, ref cfg));
            var back = new PFB_NET_CFG();
            Assert.True(pfb.GetNetCfg(h, ref back));
            Assert.Equal(cfg, back);
            cfg.netStnAddr = 200;
            Assert.False(pfb.PutNetCfg(h, ref cfg));
            Assert.Equal(2, Bus.Error);

            var sts = new PFB_CARD_STS();
            Assert.True(pfb.GetCardStatus(h, ref sts));
            // A configured card reports PROC_BUSY until ONLINE moves it to CARD_OK, and OFFLINE
            // returns it to PROC_BUSY; an unknown command such as RESET fails with code 2.
            Assert.Equal((wPfbMan32.PROC_BUSY, 0, wPfbMan32.ID_5136_PB_MSLV), (sts.crdStatus, sts.crdErrFlags, sts.crdId));
            Assert.True(pfb.Command(h, "ONLINE") && pfb.GetCardStatus(h, ref sts) && sts.crdStatus == wPfbMan32.CARD_OK);
            Assert.False(pfb.Command(h, "RESET"));
            Assert.Equal(2, Bus.Error);
            Assert.True(pfb.Command(h, "OFFLINE") && pfb.GetCardStatus(h, ref sts) && sts.crdStatus == wPfbMan32.PROC_BUSY);
        }

        [Fact]
        public void LoadsConfigurationFilesIntoCardMemory()
        {
            uint h = Bus.Open("setup-files");
            string bin = Path.GetTempFileName(), abf = Path.GetTempFileName();
            File.WriteAllBytes(bin, new byte[] { 1, 2, 3 });
            // The text file holds hex bytes split by spaces and newlines: 0a, FF and 10 become
            // 0x0A, 0xFF and 0x10 at offset 0, overwriting the bytes Config2bf wrote.
            File.WriteAllText(abf, "0a FF\n 10 ");
            var got = new byte[3];
            Assert.True(pfb.Config2bf(h, bin));
            Assert.True(pfb.GetMem(h, 0, 0, 3, got));
            Assert.Equal(new byte[] { 1, 2, 3 }, got);
            Assert.True(pfb.ConfigAbf(h, abf));
            Assert.True(pfb.GetMem(h, 0, 0, 3, got));
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, got);

            // A token that is not hex, or a file that no longer exists, makes the load fail with
            // code 2.
            File.WriteAllText(abf, "0a zz");
            Assert.False(pfb.ConfigAbf(h, abf));
            Assert.Equal(2, Bus.Error);
            File.Delete(bin);
            Assert.False(pfb.Config2bf(h, bin));
            Assert.Equal(2, Bus.Error);
            File.Delete(abf);
        }
    }
}
