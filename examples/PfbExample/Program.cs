// Uses the wrappers as a caller would: two cards on one bus, card 2 answering on a SAP and card 1
// sending it the text given on the command line, then a message to a station that is not there.
using System;
using System.Runtime.InteropServices;
using System.Text;
using Quavemex.PfbErr32;
using Quavemex.PfbMan32;

var pfb = new wPfbMan32();
var err = new wPfbErr32();
byte[] text = Encoding.UTF8.GetBytes(args.Length > 0 ? args[0] : "hello, bus");
Array.Resize(ref text, Math.Min(text.Length, 244));

var driver = new StringBuilder(64);
uint len = 64;
Check(pfb.EnumDrivers(0, driver, ref len) && pfb.LoadDriver(driver.ToString()), "load the driver");
uint card1 = Open("card1", 1), card2 = Open("card2", 2);

var list = new PFB_STN_LST();
Check(pfb.GetStationList(card1, ref list), "read the live list");
Console.Write("live list of station 1:");
for (int stn = 0; stn <= wPfbMan32.MAX_SLV_STN; stn++)
    if (pfb.TEST_BITLIST(list.stnActive, stn)) Console.Write(" " + stn);
Console.WriteLine();

// Card 2's SAP 40 answers each request with the response it holds; card 2 reads the request and
// makes its answer the next response, which card 1 then fetches with a second, empty request.
Check(pfb.InitL2SapBlk(card2, 0, 244, 244) && pfb.PutL2SapCfg(card2, 0, new PFB_L2SAP_CFG { lay2sStn = 2, lay2sSap = 40 }), "set up SAP 40");
Check(pfb.InitL2MsgBlk(card1, 0, 244, 244) && pfb.OpenL2MsgBlk(card1, 0), "open message block 0");
var to2 = new PFB_L2MSG_TX { lay2mDstStn = 2, lay2mDstSap = 40, lay2mSrcSap = 1, lay2mTxLen = (byte)text.Length };
var sts = new PFB_L2MSG_STS();
var rx = new byte[244];
Check(pfb.SendL2MsgWaitForReply(card1, 0, to2, text, ref sts, rx, 1000), "send the text");

var request = new PFB_L2SAP_STS();
Check(pfb.GetL2SapRequest(card2, 0, ref request, rx) && pfb.AckL2SapEvent(card2, 0), "take the request");
byte[] answer = Encoding.UTF8.GetBytes("station 2 got: " + Encoding.UTF8.GetString(rx, 0, request.lay2sRxLen));
Array.Resize(ref answer, Math.Min(answer.Length, 244));
Check(pfb.PutL2SapResponse(card2, 0, (byte)answer.Length, answer), "set the answer");
to2.lay2mTxLen = 0;
Check(pfb.SendL2MsgWaitForReply(card1, 0, to2, text, ref sts, rx, 1000), "fetch the answer");
Console.WriteLine("reply: " + Encoding.UTF8.GetString(rx, 0, sts.lay2mRxLen));

to2.lay2mDstStn = 99;
if (!pfb.SendL2MsgWaitForReply(card1, 0, to2, text, ref sts, rx, 1000))
{
    int code = Marshal.GetLastWin32Error();
    var message = new StringBuilder(64);
    err.CommandError(code, message, 64);
    Console.WriteLine($"station 99: error {code}: {message}");
}
Check(pfb.CloseCard(card1) && pfb.CloseCard(card2), "close the cards");

uint Open(string name, byte station)
{
    uint handle = 0;
    var cfg = new PFB_NET_CFG { netStnAddr = station, netBaudRate = PfbBaudRate.BAUD_1m5 };
    Check(pfb.OpenCard(ref handle, name, IntPtr.Zero, wPfbMan32.PFB_MODULE_ID, PfbShare.ZERO, PfbLoad.ZERO)
        && pfb.PutNetCfg(handle, ref cfg) && pfb.Command(handle, "ONLINE"), "open " + name);
    return handle;
}

void Check(bool ok, string what)
{
    if (!ok) throw new InvalidOperationException($"could not {what}: error {Marshal.GetLastWin32Error()}");
}
