/*
 * Exposes two native PfbErr32.dll functions through public instance methods that pass their
 * arguments straight through. One writes text for an error code into a caller's buffer, and the
 * other writes version text and a revision number.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Quavemex.PfbErr32
{
    public class wPfbErr32
    {

        /// <summary>
        /// SetLastError lets callers read the native error through Marshal.GetLastWin32Error after
        /// a false return.
        /// </summary>
        [DllImport("PfbErr32.dll", EntryPoint = "PFBE_CommandError", SetLastError = true)]
        private static extern bool PFBE_CommandError(int ErrorCode, StringBuilder Buffer, uint Size);

        [DllImport("PfbErr32.dll", EntryPoint = "PFBE_Version", SetLastError = true)]
        private static extern bool PFBE_Version(StringBuilder Buffer, ref ushort Revision, uint Size);


        public bool CommandError(int ErrorCode, StringBuilder Buffer, uint Size)
        {
            return PFBE_CommandError(ErrorCode, Buffer, Size);
        }

        public bool Version(StringBuilder Buffer, ref ushort Revision, uint Size)
        {
            return PFBE_Version(Buffer, ref Revision, Size);
        }
    }
}
