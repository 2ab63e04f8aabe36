using System;
using System.Runtime.InteropServices;
using System.Text;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    /// <summary>
    /// Loads the driver and opens cards on the stand-in's bus. Each test class keeps to its own
    /// baud rate, so that classes running in parallel do not see each other's cards.
    /// </summary>
    static class Bus
    {
        public static readonly wPfbMan32 Pfb = new wPfbMan32();

        public static int Error => Marshal.GetLastWin32Error();

        public static string DriverName()
        {
            var name = new StringBuilder(64);
            uint len = 64;
            Assert.True(Pfb.EnumDrivers(0, name, ref len));
            return name.ToString();
        }

        public static uint Open(string name)
        {
            uint handle = 0;
            Pfb.LoadDriver(DriverName());
            Assert.True(Pfb.OpenCard(ref handle, name, IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, PfbShare.ZERO, PfbLoad.ZERO));
            return handle;
        }

        public static uint Online(string name, byte station, PfbBaudRate baud, PfbIntEna events = PfbIntEna.ZERO)
        {
            uint handle = Open(name);
            var cfg = new PFB_NET_CFG { netStnAddr = station, netBaudRate = baud, netIntEna = events };
            Assert.True(Pfb.PutNetCfg(handle, ref cfg));
            Assert.True(Pfb.Command(handle, "ONLINE"));
            return handle;
        }
    }
}
