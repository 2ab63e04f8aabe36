/*
 * Turns the code left by a failed call into text: a second CloseCard leaves code 1, and
 * CommandError gives non-empty text for it that differs from the text for code 2.
 */
using System.Text;
using Quavemex.PfbErr32;
using Xunit;

namespace PfbMan32.Tests
{
    public class ErrorTextTests
    {
        [Fact]
        public void GivesTheTextOfTheCodeThatAFailedCallLeaves()
        {
            var err = new wPfbErr32();
            uint handle = Bus.Open("err-a");
            Assert.True(Bus.Pfb.CloseCard(handle));
            Assert.False(Bus.Pfb.CloseCard(handle));
            int code = Bus.Error;
            Assert.Equal(1, code);

            var text = new StringBuilder(64);
            Assert.True(err.CommandError(code, text, 64));
            string closed = text.ToString();
            Assert.True(err.CommandError(2, text, 64));
            Assert.NotEqual(closed, text.ToString());
            Assert.NotEqual("", closed);
            // A 2-character buffer and the unknown code 99 both make CommandError return false.
            Assert.False(err.CommandError(code, new StringBuilder(2), 2));
            Assert.False(err.CommandError(99, text, 64));

            ushort revision = 0;
            Assert.True(err.Version(text, ref revision, 64));
            Assert.NotEqual("", text.ToString());
            Assert.NotEqual(0, revision);
        }
    }
}
