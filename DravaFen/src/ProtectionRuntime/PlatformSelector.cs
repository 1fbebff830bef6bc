/*
 * Chooses a library loader: one for Windows, another for macOS, and otherwise NativePlatform,
 * falling back to DynamicLibraryLoader if NativePlatform's constructor throws.
 */
using System;

namespace ProtectionRuntime
{
	public class PlatformSelector
	{
		public static LibraryLoaderBase CreatePlatform()
		{
			if (PlatformChecks.IsWindows())
			{
				return new NativeLibraryLoader();
			}
			if (PlatformChecks.IsMacOS())
			{
				return new UnixLibraryLoader();
			}
			try
			{
				return new NativePlatform();
			}
			catch (Exception)
			{
				return new DynamicLibraryLoader();
			}
		}
	}
}
