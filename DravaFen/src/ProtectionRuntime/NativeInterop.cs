/*
 * Declares a request struct and three cdecl callback delegate types for exchanging data with
 * native code. Callers pass DataCallback and InfoCallback to native code, and native code hands a
 * CompletionCallback back through DataCallback.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace ProtectionRuntime
{
    internal class NativeInterop
    {
        /// <summary>
        /// A C# struct has sequential layout by default, so the order of these fields sets their
        /// order in native memory.
        /// </summary>
        internal struct NativeRequest
        {
            internal uint Flags;
            internal uint Options;
            internal nint Handle;
            internal ulong Token;
            internal ulong Timestamp;
            internal int Code;
            internal DataCallback Callback;
            internal nint Context;
            internal nint Buffer;
            internal string Message;
            internal nint Data;
            internal uint Length;
        }

        /// <summary>
        /// Cdecl lets native code that calls through a cdecl function pointer invoke these
        /// delegates.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DataCallback(ulong token, nint data, uint length, CompletionCallback completion);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void InfoCallback(ref NativeRequest request);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void CompletionCallback(nint buffer, uint length);
    }
}
