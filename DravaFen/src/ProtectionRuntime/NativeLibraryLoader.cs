/*
 * Groups three native helpers. A Windows loader forwards load, symbol lookup and unload to
 * kernel32 and rejects loading with flags. A parser splits certificate subject strings into
 * key-value pairs for four named fields. A bridge turns a byte reply from a stored RuntimeSession
 * into a string. CertificateExtensions uses the parser's common name and organization readers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace ProtectionRuntime
{
	public class NativeLibraryLoader : LibraryLoaderBase
	{
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary", CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr LoadLibrary(string fileName);

        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress", CallingConvention = CallingConvention.StdCall)]
        internal static extern IntPtr GetProcAddress(IntPtr handle, string symbolName);

        [DllImport("kernel32.dll", EntryPoint = "FreeLibrary", CallingConvention = CallingConvention.StdCall)]
        internal static extern bool FreeLibrary(IntPtr handle);

        public void Unload(IntPtr handle)
        {
            FreeLibrary(handle);
        }

		public IntPtr Load(string fileName)
		{
			return LoadLibrary(fileName);
		}

        public IntPtr LoadWithFlags(string fileName, int flags)
        {
            throw new Exception("Loader flags are only supported on unix...");
        }

		public IntPtr GetSymbol(IntPtr handle, string symbolName)
		{
            return GetProcAddress(handle, symbolName);
		}
	}
	
	internal class CertificateSubjectParser
	{
		private const string Separator = ",";

		private const string KeyValueSeparator = "=";

		private static readonly Dictionary<string, string> Abbreviations;

		static CertificateSubjectParser()
		{
			Abbreviations = new Dictionary<string, string>();
			Abbreviations.Add("CountryCode", "C");
			Abbreviations.Add("Organization", "O");
			Abbreviations.Add("OrganizationUnit", "OU");
			Abbreviations.Add("CommonName", "CN");
		}

		internal static string GetCountryCode(string subject)
		{
			return GetValue(subject, "CountryCode");
		}

		internal static string GetOrganization(string subject)
		{
			return GetValue(subject, "Organization");
		}

		internal static string GetOrganizationUnit(string subject)
		{
			return GetValue(subject, "OrganizationUnit");
		}

		internal static string GetCommonName(string subject)
		{
			return GetValue(subject, "CommonName");
		}

		private static string GetValue(string subject, string key)
		{
			// This substring pre-check only rules out subjects lacking the abbreviation anywhere;
			// for example, "C" passes on any subject containing "CN". The full parse below then
			// decides. An absent field gives string.Empty, never null.
			if (!subject.Contains(Abbreviations[key]))
			{
				return string.Empty;
			}
			return ParseSubject(subject).TryGetValue(Abbreviations[key], out string value) ? value : string.Empty;
		}

		private static Dictionary<string, string> ParseSubject(string subject)
		{
			// Splits on commas and then on equals signs, drops parts without an equals sign, and
			// trims keys and values. For a repeated key, such as two OU entries, the first wins.
			// Example: "CN=Box, O=Org" gives CN→Box and O→Org. A value containing a comma is split
			// at it, and only the text before a second equals sign is kept.
			return subject.Split(new string[1] { "," }, StringSplitOptions.None).Select((string part) => part.Split(new string[1] { "=" }, StringSplitOptions.None)).Where((string[] pair) => pair.Length > 1).GroupBy((string[] pair) => pair[0].Trim()).ToDictionary((IGrouping<string, string[]> group) => group.Key, (IGrouping<string, string[]> group) => group.First()[1].Trim());
		}
	}

	internal static class NativeStringBridge
	{
		private static RuntimeSession session;

		internal static void SetChannel(RuntimeSession runtimeSession)
		{
			session = runtimeSession;
		}

		/// <summary>
		/// SetChannel must be called first. The reply bytes are decoded as UTF-16 little-endian,
		/// and the result is both assigned to the ref argument and returned.
		/// </summary>
		internal static string ReadUnicodeString(int id, ref string value)
		{
			byte[] bytes = session.ExecuteCommand(id);
			string @string = Encoding.Unicode.GetString(bytes);
			value = @string;
			return @string;
		}
	}
}
