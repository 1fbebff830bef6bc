/*
 * Wraps the dynamic loader calls dlopen, dlsym and dlclose from libSystem.B.dylib, passing handles
 * as native ints.
 */
using System;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
	public class UnixLibraryLoader : LibraryLoaderBase
	{
		/// <summary>
		/// These flag values match the macOS dlfcn header; Open passes any flags through unchanged.
		/// </summary>
		private const int RtldLazy = 1;
		private const int RtldNow = 2;
		private const int RtldLocal = 4;
		private const int RtldGlobal = 8;

		[DllImport("libSystem.B.dylib", EntryPoint = "dlsym")]
		private static extern nint NativeLookupSymbol(nint handle, string symbol);

		[DllImport("libSystem.B.dylib", EntryPoint = "dlclose")]
		private static extern nint NativeClose(nint handle);

		[DllImport("libSystem.B.dylib", EntryPoint = "dlopen")]
		private static extern nint NativeOpen(string path, int flags);

		public nint Open(string a, int b)
		{
			return NativeOpen(a, b);
		}

		public void Close(nint a)
		{
			NativeClose(a);
		}

		public nint OpenNow(string a)
		{
			// RtldNow resolves all symbols at load time, so any unresolved symbol makes the open
			// fail and return 0.
			return NativeOpen(a, RtldNow);
		}

		public nint LookupSymbol(nint a, string b)
		{
			return NativeLookupSymbol(a, b);
		}
	}
}
