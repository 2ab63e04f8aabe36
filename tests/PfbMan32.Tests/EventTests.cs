/*
 * Checks the event queue and the interrupt wait on a card at 93.75 kbaud, with a second card going
 * offline and online to change the live list. An empty queue makes GetEvent fail with code 4, and
 * WaitIrq returns true here only after netIntEna enables LAS_CHANGE.
 */
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class EventTests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;

        [Fact]
        public async Task QueuesEnabledEventsAndWaitsForThem()
        {
            uint a = Bus.Online("evt-a", 10, PfbBaudRate.BAUD_93k75);
            ushort ev = 0;
            bool more = false;
            Assert.False(pfb.GetEvent(a, ref ev, ref more));
            Assert.Equal(4, Bus.Error);

            var cfg = new PFB_NET_CFG { netStnAddr = 10, netBaudRate = PfbBaudRate.BAUD_93k75, netEvtEna = PfbEvtEna.LAS_CHANGE };
            Assert.True(pfb.PutNetCfg(a, ref cfg));
            uint b = Bus.Online("evt-b", 11, PfbBaudRate.BAUD_93k75);
            Assert.True(pfb.Command(b, "OFFLINE"));
            // Taking b offline after LAS_CHANGE is enabled queues two events, with more true after
            // the first and false after the second.
            Assert.True(pfb.GetEvent(a, ref ev, ref more));
            Assert.Equal((ushort)PfbIntEna.LAS_CHANGE, ev);
            Assert.True(more);
            Assert.True(pfb.GetEvent(a, ref ev, ref more));
            Assert.False(more);

            Assert.True(pfb.SetAccessTimeout(a, 50));
            Assert.True(pfb.Command(b, "ONLINE"));
            // With the interrupt not yet enabled, the wait ends at the access timeout of 50 with
            // code 5.
            Assert.False(pfb.WaitIrq(a));
            Assert.Equal(5, Bus.Error);
            cfg.netIntEna = PfbIntEna.LAS_CHANGE;
            Assert.True(pfb.PutNetCfg(a, ref cfg));
            Assert.True(pfb.Command(b, "OFFLINE"));
            Assert.True(pfb.WaitIrq(a));
            Assert.True(pfb.GetEvent(a, ref ev, ref more) && more);
            Assert.True(pfb.GetEvent(a, ref ev, ref more) && !more);

            // With timeout 0 the wait does not end by itself here, so the loop cancels it every 20
            // ms until the task finishes; a cancelled wait leaves code 6.
            Assert.True(pfb.SetAccessTimeout(a, 0));
            var wait = Task.Run(() => pfb.WaitIrq(a) ? 0 : Marshal.GetLastWin32Error());
            while (await Task.WhenAny(wait, Task.Delay(20)) != wait)
                Assert.True(pfb.CancelWaitIrq(a));
            Assert.Equal(6, await wait);
        }
    }
}
