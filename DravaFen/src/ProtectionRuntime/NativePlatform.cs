namespace ProtectionRuntime
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps libdl's dlopen, dlsym and dlclose; dlopen and dlsym return zero on failure.
    /// </summary>
    public class NativePlatform : LibraryLoaderBase
    {
        [DllImport("libdl.so", EntryPoint = "dlsym")]
        private static extern IntPtr Dlsym([In] IntPtr handle, string symbol);

        [DllImport("libdl.so", EntryPoint = "dlopen")]
        private static extern IntPtr Dlopen(string path, int flags);
        [DllImport("libdl.so", EntryPoint = "dlclose")]
        private static extern IntPtr Dlclose([In] IntPtr handle);

        private const int RtldLazy = 1;

        public void CloseLibrary(IntPtr handle)
        {
            Dlclose(handle);
        }
        private const int RtldNow = 2;
        private const int RtldNoload = 4;
        private const int RtldDeepbind = 8;


        readonly IntPtr defaultHandle = IntPtr.Zero;

        public NativePlatform()
        {
            // The first libdl call happens here, so a missing libdl.so throws DllNotFoundException
            // at construction rather than at first use.
            Dlsym(defaultHandle, "memcpy");
        }

        public IntPtr OpenLibraryNow(string path)
        {
            // RTLD_NOW resolves every undefined symbol at open time, so an unresolved one fails
            // here.
            return Dlopen(path, RtldNow);
        }

        public IntPtr LookupSymbol(IntPtr handle, string symbol)
        {
            return Dlsym(handle, symbol);
        }

        public IntPtr OpenLibrary(string path, int flags)
        {
            return Dlopen(path, flags);
        }
    }
}
