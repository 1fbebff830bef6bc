using System;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
    public class PinningHelper
    {
        /// <summary>
        /// The address is valid only while the delegate runs. The pin is freed in finally, even
        /// when the delegate throws.
        /// </summary>
        public static void WithPinned(object target, Action<IntPtr> action)
        {
            // Pinning throws ArgumentException for objects with non-blittable content.
            GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
            IntPtr address = handle.AddrOfPinnedObject();
            try
            {
                action(address);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Works like WithPinned but returns the delegate's result. The object stays pinned until
        /// the delegate returns.
        /// </summary>
        public static T WithPinnedResult<T>(object target, Func<IntPtr, T> func)
        {
            GCHandle handle = GCHandle.Alloc(target, GCHandleType.Pinned);
            IntPtr address = handle.AddrOfPinnedObject();
            try
            {
                return func(address);
            }
            finally
            {
                handle.Free();
            }
        }
    }
}
