using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Security;

namespace MileVo
{
    /// <summary>
    /// Static helpers for handling COM VARIANT blocks held in unmanaged memory.
    /// </summary>
    public static class NativeVariant
    {
        // Size of VARIANT in bytes for x86/x64/ARM architectures must all accommodate largest value, which is x64's 16 bytes

        public const int Size = 16;

        /// <summary>
        /// Frees what the VARIANT at this address holds and resets its type to VT_EMPTY. It does
        /// not free the 16-byte block itself, so the caller still owns that memory and must release
        /// it separately.
        /// </summary>
        [DllImport("oleaut32.dll")]
        [SuppressUnmanagedCodeSecurity]
        internal static extern void VariantClear(IntPtr variant);
    }
}
