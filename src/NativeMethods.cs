/*
 * Declares entry points into one native library, all using the cdecl convention and returning an
 * int status that callers turn into results or exceptions.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace WelnoTix.Crypto
{
    internal static class NativeMethods
    {
        private const string DllName = "WelnoTix.CryptoNative.dll";

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ValidateActivationKeyNative(
            [MarshalAs(UnmanagedType.LPStr)] string activationKey,
            [MarshalAs(UnmanagedType.LPStr)] string numberId,
            [MarshalAs(UnmanagedType.LPStr)] string softwareType);

        /// <summary>
        /// The caller allocates outKey and passes its length. Byte arrays are pinned during the
        /// call, so the native side fills it in place.
        /// </summary>
        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetAesKeyNative(byte[] outKey, int outKeyLen);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ValidateSecondActivationNative(int softwareType);

        /// <summary>
        /// Strings marshal as ANSI here. The StringBuilder's capacity must be at least bufferSize
        /// before the call.
        /// </summary>
        [DllImport(DllName, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int DecryptSecondProtectionNative(
            [MarshalAs(UnmanagedType.LPStr)] string base64Input,
            StringBuilder outputBuffer,
            int bufferSize);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CreateActivationFileNative(int softwareType);
    }
}
