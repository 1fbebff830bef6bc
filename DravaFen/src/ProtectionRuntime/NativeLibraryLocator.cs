/*
 * Finds and loads a native library by trying candidate paths in a fixed order and returning the
 * first non-null handle, or null when none load. GetSearchPaths gives the folders: the executing
 * assembly's folder, the WIBU_LIBRARY_PATH folder if set, an empty entry, then SDK folders on
 * Windows and /usr/local/lib/ on macOS. FindLibrary combines each with a file name, and
 * FindCoreLibrary also tries per-platform subfolders. File names are built from a PlatformInfo
 * chosen for the current operating system.
 */
using ProtectionRuntime;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ProtectionRuntime {
	public class NativeLibraryLocator {
		private static string GetAssemblyDirectory( ) {
			return Path.GetDirectoryName( Assembly.GetExecutingAssembly( ).Location );
		}

		private static void AddSdkPaths( List<string> a ) {
			if( !PlatformChecks.IsWindows() ) {
				return;

			}
			// SDK folders come from the bin folder of the SDK variable and from the devkit path
			// under both Program Files roots; an unset variable adds nothing.
			string text = Environment.GetEnvironmentVariable( "AXPROTECTOR_SDK" );
			if( text != null ) {
				a.Add( Path.Combine( text, "bin" ) );
			}
			text = Environment.GetEnvironmentVariable( "ProgramFiles" );
			if( text != null ) {
				a.Add( Path.Combine( text, "WIBU-SYSTEMS/AxProtector/Devkit/bin" ) );
			}
			text = Environment.GetEnvironmentVariable( "ProgramFiles(x86)" );
			if( text != null ) {
				a.Add( Path.Combine( text, "WIBU-SYSTEMS/AxProtector/Devkit/bin" ) );
			}
		}

		private static string GetLibraryPathVariable( ) {
			return Environment.GetEnvironmentVariable( "WIBU_LIBRARY_PATH" );
		}

		private static List<string> GetSearchPaths( ) {
			List<string> list = new List<string>();
			list.Add( GetAssemblyDirectory() );
			AddLibraryPathVariable( list );
			// The empty entry makes Path.Combine yield the bare file name, so the platform loader
			// applies its own search rules for that try.
			list.Add( "" );
			AddSdkPaths( list );
			if( PlatformChecks.IsMacOS() ) {
				list.Add( "/usr/local/lib/" );
			}
			return list;
		}

		public static NativeLibrary.NativeLibraryHandle FindLibrary( string a ) {
			List<string> list = GetSearchPaths();
			for( int i = 0; i < list.Count; i++ ) {
				NativeLibrary.NativeLibraryHandle handle = TryLoad( Path.Combine( list[ i ], a ) );
				if( handle != null ) {
					return handle;
				}
			}
			return null;
		}

		private static PlatformInfo GetPlatformInfo( ) {
			if( PlatformChecks.IsWindows() ) {
				return new WindowsPlatformInfo();
			}
			if( PlatformChecks.IsLinux() ) {
				return new LinuxPlatformInfo();
			}
			return new MacPlatformInfo();
		}

		public static NativeLibrary.NativeLibraryHandle FindCoreLibrary( ) {
			PlatformInfo info = GetPlatformInfo( );
			string name = "cpsrt";
			string plainFileName = name + info.GetExtension( );
			string fileName = GetLibraryFileName( name, info );
			List<string> list = GetSubdirectories( );
			List<string> list3 = GetSearchPaths();
			// For each search folder and each subfolder, the plain name is tried before the
			// prefixed and suffixed one; on 64-bit Windows that is cpsrt.dll, then cpsrt64.dll.
			for( int j = 0; j < list3.Count; j++ ) {
				string path = list3[ j ];
				foreach( string suffix in list ) {
					NativeLibrary.NativeLibraryHandle handle = TryLoadFrom( path, plainFileName, suffix );
					if( handle != null ) {
						return handle;
					}
					handle = TryLoadFrom( path, fileName, suffix );
					if( handle != null ) {
						return handle;
					}
				}
			}
			return null;
		}

		private static List<string> GetSubdirectories( ) {
			List<string> list = new List<string>();
			string text = "x86";
			if( PlatformChecks.Is64Bit() ) {
				text = "x64";
			}
			if( PlatformChecks.IsArm() ) {
				text = "armhf";
			}
			// Later checks override earlier ones, so Arm64 wins over Arm and Arm over 64-bit;
			// Linux on aarch64 gives cpsrt/lin/aarch64, plus cpsrt/lin/aarch64-musl as a second
			// subfolder.
			if( PlatformChecks.IsArm64() ) {
				text = "aarch64";
			}
			string text2 = "win";
			if( PlatformChecks.IsLinux() ) {
				text2 = "lin";
			}
			if( PlatformChecks.IsMacOS() ) {
				text2 = "mac";
			}
			list.Add( Path.Combine( "cpsrt", text2, text ) );
			if( text2 == "lin" ) {
				list.Add( Path.Combine( "cpsrt", text2, text + "-musl" ) );
			}
			return list;
		}

		public static NativeLibrary.NativeLibraryHandle FindNamedLibrary( string name ) {
			return FindLibrary( GetLibraryFileName( name, GetPlatformInfo( ) ) );
		}

		public static NativeLibrary.NativeLibraryHandle FindProtectionLibrary( ) {
			// When WIBU_LIBRARY_PATH is set, wupiengine is searched for first; the handle returned
			// is still the one found for wibuscriptprotection.
			if( GetLibraryPathVariable( ) != null ) {
				FindNamedLibrary( "wupiengine" );
			}
			return FindNamedLibrary( "wibuscriptprotection" );
		}

		private static void AddLibraryPathVariable( List<string> a ) {
			string text = GetLibraryPathVariable();
			if( text != null ) {
				a.Add( text );
			}
		}

		private static string GetLibraryFileName( string name, PlatformInfo info ) {
			// For example, wibuscriptprotection becomes wibuscriptprotection64.dll on 64-bit
			// Windows, wibuscriptprotection32.dll on 32-bit Windows and libwibuscriptprotection.so
			// on Linux.
			return info.GetPrefix() + name + info.GetFileSuffix();
		}

		private static NativeLibrary.NativeLibraryHandle TryLoad( string path ) {
			// Only paths starting with a slash are checked for existence first; other paths go
			// straight to the loader, and a null result from it counts as not found.
			if( path.StartsWith( "/" ) && !File.Exists( path ) ) {
				return null;
			}
			return NativeLibrary.Load( path );
		}

		private static NativeLibrary.NativeLibraryHandle TryLoadFrom( string p, string f, string s ) {
			// The subfolder is tried before the folder itself, so a library placed under cpsrt, OS
			// and architecture folders takes precedence over one beside them.
			NativeLibrary.NativeLibraryHandle handle = TryLoad( Path.Combine( p, s, f ) );
			if( handle != null ) {
				return handle;
			}
			return TryLoad( Path.Combine( p, f ) );
		}

		private abstract class PlatformInfo {
			public string GetFileSuffix( ) {
				return this.GetArchitectureSuffix() + this.GetExtension();
			}

			public abstract string GetArchitectureSuffix( );

			public abstract string GetExtension( );

			public abstract string GetOsName( );

			public abstract string GetPrefix( );
		}

		private class WindowsPlatformInfo : PlatformInfo {
			public override string GetArchitectureSuffix( ) {
				if( !PlatformChecks.Is64Bit() ) {
					return "32";
				}
				return "64";
			}

			public override string GetPrefix( ) {
				return "";
			}

			public override string GetExtension( ) {
				return ".dll";
			}

			public override string GetOsName( ) {
				return "win";
			}
		}

		private class MacPlatformInfo : PlatformInfo {
			public override string GetPrefix( ) {
				return "lib";
			}

			public override string GetExtension( ) {
				return ".dylib";
			}

			public override string GetOsName( ) {
				return "macOS";
			}

			public override string GetArchitectureSuffix( ) {
				return "";
			}
		}

		private class LinuxPlatformInfo : PlatformInfo {
			public override string GetPrefix( ) {
				return "lib";
			}

			public override string GetOsName( ) {
				return "lin";
			}

			public override string GetArchitectureSuffix( ) {
				return "";
			}

			public override string GetExtension( ) {
				return ".so";
			}
		}
	}
}
