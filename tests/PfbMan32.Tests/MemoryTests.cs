/*
 * Exercises card memory access through a handle from Bus.Open. Plain calls act on the home page,
 * and Page-prefixed calls and GetMem/PutMem act on a named page. The test checks byte, ushort,
 * block and bit access, the raw card pointer and the HC registers. It also checks that
 * out-of-range requests fail and leave 2 in Bus.Error.
 */
using System;
using System.Runtime.InteropServices;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class MemoryTests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;

        [Fact]
        public void ReadsAndWritesTheHomePageAndOtherPages()
        {
            uint h = Bus.Open("mem-a");
            byte home = 0, b = 0;
            ushort u = 0;
            var got = new byte[3];
            Assert.True(pfb.GetHomePage(h, ref home));
            // Any page other than home works here, as long as the same offsets can hold separate
            // values on both pages.
            byte other = (byte)(home + 1);

            Assert.True(pfb.Writebyte(h, 100, 0xAB));
            Assert.True(pfb.PageWritebyte(h, 100, 0xCD, other));
            Assert.True(pfb.Readbyte(h, 100, ref b) && b == 0xAB);
            Assert.True(pfb.PageReadbyte(h, 100, ref b, other) && b == 0xCD);
            Assert.True(pfb.GetMem(h, home, 100, 1, got) && got[0] == 0xAB);

            Assert.True(pfb.Writeushort(h, 200, 0x1234));
            Assert.True(pfb.PageWriteushort(h, 200, 0x5678, other));
            Assert.True(pfb.GetMem(h, home, 200, 2, got));
            // Ushorts are stored low byte first, so 0x1234 reads back through GetMem as 0x34,
            // 0x12.
            Assert.Equal(new byte[] { 0x34, 0x12 }, got[..2]);
            Assert.True(pfb.Reauint(h, 200, ref u) && u == 0x1234);
            Assert.True(pfb.PageReauint(h, 200, ref u, other) && u == 0x5678);

            Assert.True(pfb.WriteBlock(h, 300, new byte[] { 1, 2, 3 }, 3));
            Assert.True(pfb.PutMem(h, other, 300, 3, new byte[] { 4, 5, 6 }));
            Assert.True(pfb.ReadBlock(h, 300, got, 3));
            Assert.Equal(new byte[] { 1, 2, 3 }, got);
            Assert.True(pfb.PageReadBlock(h, 300, got, 3, other));
            Assert.Equal(new byte[] { 4, 5, 6 }, got);
            Assert.True(pfb.PageWriteBlock(h, 300, new byte[] { 7, 8, 9 }, 3, other));
            Assert.True(pfb.GetMem(h, other, 300, 3, got));
            Assert.Equal(new byte[] { 7, 8, 9 }, got);

            // Setting bit 3 gives 0x08, and toggling bit 0 adds 0x01, so the byte reads 0x09.
            Assert.True(pfb.WriteBit(h, 400, 3, 1) && pfb.ToggleBit(h, 400, 0));
            Assert.True(pfb.Readbyte(h, 400, ref b) && b == 0x09);
            Assert.True(pfb.WriteBit(h, 400, 3, 0) && pfb.ReadBit(h, 400, 3, ref b) && b == 0);
            // On the other page, bit 7 gives 0x80 and toggling bit 1 adds 0x02, making 0x82.
            Assert.True(pfb.PageWriteBit(h, 400, 7, 1, other) && pfb.PageToggleBit(h, 400, 1, other));
            Assert.True(pfb.PageReadbyte(h, 400, ref b, other) && b == 0x82);
            Assert.True(pfb.PageReadBit(h, 400, 7, ref b, other) && b == 1);

            IntPtr p = IntPtr.Zero;
            Assert.True(pfb.GetCardPtr(h, ref p));
            // The raw pointer maps the home page, so offset 100 shows the 0xAB written earlier.
            Assert.Equal(0xAB, Marshal.ReadByte(p, 100));
            // Only the exact pointer returned by GetCardPtr is accepted, and any other value fails
            // with error 2.
            Assert.False(pfb.FreeCardPtr(h, p + 1));
            Assert.Equal(2, Bus.Error);
            Assert.True(pfb.FreeCardPtr(h, p));

            Assert.True(pfb.WriteHC(h, 15, 0xBEEF));
            Assert.True(pfb.ReadHC(h, 15, ref u) && u == 0xBEEF);
            // Index 15 works but 16 is rejected, so HC indexes run from 0 to 15.
            Assert.False(pfb.ReadHC(h, 16, ref u));
            Assert.Equal(2, Bus.Error);
            // Offsets run from 0 to 16383, so a byte at 16384 fails, and so do two bytes starting
            // at 16383 because they would cross the end.
            Assert.False(pfb.Readbyte(h, 16384, ref b) || pfb.Reauint(h, 16383, ref u) || pfb.GetMem(h, 0, 16383, 2, got));
            Assert.Equal(2, Bus.Error);
            // Bit numbers run from 0 to 7 within a byte.
            Assert.False(pfb.WriteBit(h, 0, 8, 1));
            Assert.Equal(2, Bus.Error);
        }
    }
}
