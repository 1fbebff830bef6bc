using System;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
	public class NativeLibrary
	{
		/// <summary>
		/// Owns a native module handle. The finalizer frees it, so the handle lives as long as this
		/// object is reachable.
		/// </summary>
		public class NativeLibraryHandle
		{
			private readonly IntPtr handle;
			private LibraryLoaderBase loader;

			/// <summary>
			/// Throws if the export is missing, because a zero pointer cannot be turned into a
			/// delegate.
			/// </summary>
			public T GetFunction<T>(string name) where T : Delegate
			{
				return Marshal.GetDelegateForFunctionPointer(loader.GetProcAddress(handle, name), typeof(T)) as T;
			}

			~NativeLibraryHandle()
			{
				loader.FreeLibrary(handle);
			}

			public NativeLibraryHandle(IntPtr handle)
			{
				this.handle = handle;
				loader = PlatformSelector.CreatePlatform();
			}
		}

		/// <summary>
		/// Returns null instead of throwing when the library cannot be loaded.
		/// </summary>
		public static NativeLibraryHandle Load(string path)
		{
			IntPtr handle = PlatformSelector.CreatePlatform().LoadLibrary(path);
			if (handle == IntPtr.Zero)
			{
				return null;
			}
			return new NativeLibraryHandle(handle);
		}
	}
}
