/*
 * Mirrors a native string as an opaque 28-byte value type whose two static helpers pass pointers
 * straight to Module1.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace std
{
    /// <summary>
    /// Size 28 fixes the byte size without declaring any fields, so managed code only passes
    /// pointers to it and never reads its contents.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)]
    [NativeCppClass]
    [UnsafeValueType]
    unsafe struct basic_string
    {
        #region Methods

        #region SpecialName Methods

        /// <summary>
        /// Both pointers must refer to live basic_string instances owned by the caller.
        /// </summary>
        [SpecialName]
        public static void ni(basic_string* A_0, basic_string* A_1)
        {
            Module1.nr(A_0, A_1);
        }

        [SpecialName]
        public static void nj(basic_string* A_0)
        {
            Module1.ll(A_0);
        }

        #endregion

        #endregion
    }
}
