/*
 * Static queries about the running OS and process. IsArm and IsArm64 test different architecture
 * values, so a 64-bit Arm process is only IsArm64. Is64Bit reads the pointer size, so it describes
 * the process rather than the OS.
 */
using System;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
	public static class PlatformChecks
	{
		public static bool IsWindows()
		{
			return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
		}

		public static bool IsArm()
		{
			return RuntimeInformation.ProcessArchitecture == Architecture.Arm;
		}

		public static bool IsMacOS()
		{
			return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
		}

		public static bool Is64Bit()
		{
			return IntPtr.Size == 8;
		}

		public static bool IsArm64()
		{
			return RuntimeInformation.ProcessArchitecture == Architecture.Arm64;
		}

		public static bool IsLinux()
		{
			return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
		}
	}
}
