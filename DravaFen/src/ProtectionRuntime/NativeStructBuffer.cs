using System;
using System.Runtime.InteropServices;

namespace ProtectionRuntime
{
	/// <summary>
	/// The marshalled bytes of a structure of type T, as ReflectionHelper.StructToBytes lays them
	/// out.
	/// </summary>
	internal class NativeStructBuffer<T>
	{
		private readonly byte[] bytes;

		/// <summary>
		/// Zeroed bytes of the structure's marshalled size.
		/// </summary>
		public NativeStructBuffer()
		{
			bytes = new byte[Marshal.SizeOf<T>()];
		}

		public NativeStructBuffer(T value)
		{
			bytes = ReflectionHelper.StructToBytes(value);
		}

		public NativeStructBuffer(byte[] data)
		{
			bytes = data;
		}

		public byte[] ToByteArray()
		{
			return bytes;
		}

		public int GetSize()
		{
			return bytes.Length;
		}

		/// <summary>
		/// Reads the structure back from the bytes; they must hold at least its marshalled size.
		/// </summary>
		public T ToStructure()
		{
			return PinningHelper.WithPinnedResult(bytes, (IntPtr address) => Marshal.PtrToStructure<T>(address));
		}
	}
}
