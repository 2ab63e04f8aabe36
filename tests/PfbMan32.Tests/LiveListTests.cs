/*
 * Checks that a card's station list holds only the stations it reaches. Cards a and b share one
 * baud rate, and c uses another. It also checks that the change flag is acknowledged, set again
 * and clears a station's active bit when that station goes offline. Passive bits change only after
 * an explicit update.
 */
using Quavemex.PfbMan32;
using Xunit;

namespace PfbMan32.Tests
{
    public class LiveListTests
    {
        readonly wPfbMan32 pfb = Bus.Pfb;

        [Fact]
        public void ListsTheStationsThisCardReaches()
        {
            uint a = Bus.Online("live-a", 3, PfbBaudRate.BAUD_9k6);
            uint b = Bus.Online("live-b", 4, PfbBaudRate.BAUD_9k6);
            uint c = Bus.Online("live-c", 5, PfbBaudRate.BAUD_19k2);
            var list = new PFB_STN_LST();
            // Stations 3 and 4 share 9k6, so a sees both, but not station 5 at 19k2.
            Assert.True(pfb.GetStationList(a, ref list));
            Assert.True(pfb.TEST_BITLIST(list.stnActive, 3) && pfb.TEST_BITLIST(list.stnActive, 4));
            Assert.False(pfb.TEST_BITLIST(list.stnActive, 5));
            Assert.True(pfb.GetStationList(c, ref list));
            Assert.False(pfb.TEST_BITLIST(list.stnActive, 3) || pfb.TEST_BITLIST(list.stnActive, 4));

            // Acknowledging clears the change flag, so the SET_BIT read after b goes offline can
            // come only from that change.
            Assert.True(pfb.AckStnChange(a));
            Assert.True(pfb.GetStationList(a, ref list));
            Assert.Equal(wPfbMan32.CLEAR_BIT, list.stnChange);
            Assert.True(pfb.Command(b, "OFFLINE"));
            Assert.True(pfb.GetStationList(a, ref list));
            Assert.Equal(wPfbMan32.SET_BIT, list.stnChange);
            Assert.False(pfb.TEST_BITLIST(list.stnActive, 4));

            Assert.True(pfb.Command(b, "ONLINE"));
            // After this config call, station 4's passive bit stays clear until UpdatePassiveStn
            // refreshes a's list.
            Assert.True(pfb.PutSlvCntCfg(b, 1));
            Assert.True(pfb.GetStationList(a, ref list));
            Assert.False(pfb.TEST_BITLIST(list.stnPassive, 4));
            Assert.True(pfb.UpdatePassiveStn(a));
            Assert.True(pfb.GetStationList(a, ref list));
            Assert.True(pfb.TEST_BITLIST(list.stnPassive, 4));
            Assert.False(pfb.TEST_BITLIST(list.stnPassive, 3));
        }
    }
}
