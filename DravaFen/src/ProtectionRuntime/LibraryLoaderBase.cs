using System;

namespace ProtectionRuntime
{
	/// <summary>
	/// The calls NativeLibrary makes on a platform loader. Each loader names them its own way, so
	/// each call goes to the matching method of the loader this is.
	/// </summary>
	public abstract class LibraryLoaderBase
	{
		/// <summary>
		/// Returns zero when the library cannot be loaded.
		/// </summary>
		public IntPtr LoadLibrary(string fileName)
		{
			switch (this)
			{
			case NativeLibraryLoader loader:
				return loader.Load(fileName);
			case UnixLibraryLoader loader:
				return loader.OpenNow(fileName);
			case NativePlatform loader:
				return loader.OpenLibraryNow(fileName);
			case DynamicLibraryLoader loader:
				return loader.OpenLibraryNow(fileName);
			default:
				throw new PlatformNotSupportedException();
			}
		}

		/// <summary>
		/// Returns zero when the library has no such export.
		/// </summary>
		public IntPtr GetProcAddress(IntPtr handle, string symbolName)
		{
			switch (this)
			{
			case NativeLibraryLoader loader:
				return loader.GetSymbol(handle, symbolName);
			case UnixLibraryLoader loader:
				return loader.LookupSymbol(handle, symbolName);
			case NativePlatform loader:
				return loader.LookupSymbol(handle, symbolName);
			case DynamicLibraryLoader loader:
				return loader.FindSymbol(handle, symbolName);
			default:
				throw new PlatformNotSupportedException();
			}
		}

		public void FreeLibrary(IntPtr handle)
		{
			switch (this)
			{
			case NativeLibraryLoader loader:
				loader.Unload(handle);
				break;
			case UnixLibraryLoader loader:
				loader.Close(handle);
				break;
			case NativePlatform loader:
				loader.CloseLibrary(handle);
				break;
			case DynamicLibraryLoader loader:
				loader.CloseLibrary(handle);
				break;
			default:
				throw new PlatformNotSupportedException();
			}
		}
	}
}
