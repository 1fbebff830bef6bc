/*
 * Reflection and marshalling helpers, plus a relay for one pending error. GetFieldValue and
 * GetPropertyValue read an instance member by name, public or not, and return null when no such
 * member exists. GetModuleBaseAddress uses GetFieldValue to read internal pointer fields behind a
 * module handle. StructToBytes copies a struct's marshalled form through unmanaged memory into a
 * new array. ErrorRelay builds an exception from a numeric code and an ANSI message, clears it
 * when the code is 0, and throws the stored exception on request.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
	public class ReflectionHelper
	{
		public static object GetFieldValue(object a, string b)
		{
			FieldInfo field = a.GetType().GetField(b, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field == null)
			{
				return field;
			}
			return field.GetValue(a);
		}

		public static byte[] StructToBytes(object a)
		{
			int num = Marshal.SizeOf(a);
			byte[] array = new byte[num];
			nint ptr = Marshal.AllocHGlobal(num);
			Marshal.StructureToPtr(a, ptr, fDeleteOld: true);
			Marshal.Copy(ptr, array, 0, num);
			Marshal.FreeHGlobal(ptr);
			return array;
		}

		public static nint GetModuleBaseAddress(Module a)
		{
			object obj = GetFieldValue(a.ModuleHandle, "m_ptr");
			if (obj == null)
			{
				throw new Exception("Could not find m_ptr field of module " + a.ToString());
			}
			if (obj is nint result)
			{
				return result;
			}
			// When m_ptr holds a RuntimeModule object rather than a pointer, the pointer is read
			// one step further, from that object's m_pData field. Any other kind of value gives
			// IntPtr.Zero.
			if (obj.GetType().ToString() == "System.Reflection.RuntimeModule")
			{
				return (nint)GetFieldValue(obj, "m_pData");
			}
			return IntPtr.Zero;
		}

		public static object GetPropertyValue(object a, string b)
		{
			PropertyInfo property = a.GetType().GetProperty(b, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property == null)
			{
				return property;
			}
			return property.GetValue(a);
		}

		public static Module GetCurrentModule()
		{
			return MethodBase.GetCurrentMethod().Module;
		}
	}
	internal static class ErrorRelay
	{
		internal static Exception pendingError;

		internal static void ThrowPendingError()
		{
			throw pendingError;
		}

		internal static void SetPendingError(int a, IntPtr b)
		{
			string text = Marshal.PtrToStringAnsi(b);
			pendingError = new InvalidProgramException(string.Format("Error {0}:{1}{2}", a, Environment.NewLine, text));
			if (a == 0)
			{
				pendingError = null;
			}
		}
	}
}
