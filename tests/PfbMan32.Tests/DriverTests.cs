/*
 * Enumerates, loads and frees the driver in a collection run apart from the parallel classes,
 * since after FreeDriver both DriverVersion and OpenCard fail with code 3.
 */
using System;
using System.Text;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    /// <summary>Unloads the driver, so it runs alone, after the classes that run in parallel.</summary>
    [CollectionDefinition("driver", DisableParallelization = true)]
    public class DriverCollection { }

    [Collection("driver")]
    public class DriverTests
    {
        [Fact]
        public void EnumeratesLoadsAndFreesTheDriver()
        {
            var pfb = Bus.Pfb;
            var name = new StringBuilder(64);
            uint len = 64;
            Assert.True(pfb.EnumDrivers(0, name, ref len));
            Assert.Equal((uint)name.Length, len);
            // A 2-character buffer is too small: the call fails with code 2 and returns in small
            // the size needed, one more than the name length.
            uint small = 2;
            Assert.False(pfb.EnumDrivers(0, new StringBuilder(2), ref small));
            Assert.Equal(2, Bus.Error);
            Assert.Equal(len + 1, small);
            // Index 1 fails, so exactly one driver is expected.
            Assert.False(pfb.EnumDrivers(1, name, ref len));

            var text = new StringBuilder(64);
            ushort version = 0;
            Assert.True(pfb.Version(text, ref version, 64));
            Assert.NotEqual("", text.ToString());

            // An unknown name fails with code 3, the same code the calls give once the driver is
            // freed.
            Assert.False(pfb.LoadDriver("no such driver"));
            Assert.Equal(3, Bus.Error);
            Assert.True(pfb.LoadDriver(name.ToString()));
            Assert.True(pfb.DriverVersion(text, ref version, 64));
            Assert.NotEqual("", text.ToString());
            Assert.True(pfb.FreeDriver());
            Assert.False(pfb.DriverVersion(text, ref version, 64));
            Assert.Equal(3, Bus.Error);
            uint handle = 0;
            Assert.False(pfb.OpenCard(ref handle, "driver-a", IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, PfbShare.ZERO, PfbLoad.ZERO));
            Assert.Equal(3, Bus.Error);
        }
    }
}
