using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;

namespace IvyCoreBridge
{
    internal struct Interop
    {
        /// <summary>
        /// Returns an empty string both for a null pointer and for a zero length, so callers cannot
        /// tell the two apart. Bytes are decoded as UTF-8, using the length from Module1.size rather
        /// than a terminator.
        /// </summary>
        public static unsafe string MarshalString(std.basic_string* s)
        {
            return s == null || Module1.size(s) == 0 ? "" : new string(Module1.c_str(s), 0, (int)Module1.size(s), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Same conversion as MarshalString: null or zero length gives an empty string, otherwise
        /// UTF-8 over the reported length.
        /// </summary>
        public static unsafe string nt(std.basic_string* s)
        {
            return s == null || Module1.size(s) == 0 ? "" : new string(Module1.c_str(s), 0, (int)Module1.size(s), System.Text.Encoding.UTF8);
        }

        public static unsafe string nu(std.basic_string* s)
        {
            return s == null || Module1.size(s) == 0 ? "" : new string(Module1.c_str(s), 0, (int)Module1.size(s), System.Text.Encoding.UTF8);
        }

        public static unsafe string nv(std.basic_string* s)
        {
            return s == null || Module1.size(s) == 0 ? "" : new string(Module1.c_str(s), 0, (int)Module1.size(s), System.Text.Encoding.UTF8);
        }

        /// <summary>
        /// Outbound text goes through an ANSI copy while inbound text is read as UTF-8, so
        /// characters outside the ANSI code page may not survive a round trip.
        /// </summary>
        public static unsafe void MarshalString(string s, std.basic_string* os)
        {
            sbyte* p = null;

            try
            {
                p = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(s).ToPointer();
                Module1.assign(os, p);
            }
            finally
            {
                // The HGlobal buffer is freed even when Module1.assign throws; the null check covers a
                // failure inside StringToHGlobalAnsi itself.
                if (p != null)
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(new IntPtr(p));
            }
        }

        /// <summary>
        /// Same ANSI copy, hand-over and free as MarshalString(string, basic_string*).
        /// </summary>
        public static unsafe void nw(string s, std.basic_string* os)
        {
            sbyte* p = null;

            try
            {
                p = (sbyte*)System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(s).ToPointer();
                Module1.assign(os, p);

            }
            finally
            {
                if (p != null)
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(new IntPtr(p));
            }
        }
    }
}
