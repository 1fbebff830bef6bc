/*
 * Reads and writes a four-field table record that carries a LicensePayload: a sequence number, a
 * length, a byte vector and flags. On the write side, WriteFromBuilder turns a LicensePayload into
 * a byte vector and then a table. On the read side, Read or FromReader attaches to a buffer, and
 * UnpackTo or ToBuilder copy the fields back into a new LicensePayload. A field written to slot n
 * is read at vtable offset 4 + 2n. For example, the sequence goes to slot 0 and is read with
 * ReadField4, the length goes to slot 1 and is read with ReadField6, the bytes go to slot 2 at
 * offset 8, and the flags go to slot 3 at offset 10. A field whose vtable entry is 0 reads as 0,
 * or as an empty vector.
 */
using System;
using System.Collections.Generic;

namespace ProtectionRuntime
{
	public struct MessageBuilder : IBinaryRecord
	{
		private FlatBufferTable table;

		/// <summary>
		/// In-place writes like this one only overwrite a field that is already present. They
		/// return false when the field is absent and cannot add it.
		/// </summary>
		public bool TryWriteField6(uint a)
		{
			int b = table.GetVtableOffset(6);
			if (b != 0)
			{
				table.GetBuffer().PutUInt32(b + table.GetPosition(), a);
				return true;
			}
			return false;
		}

		public ArraySegment<byte>? ReadSegment8()
		{
			return table.GetByteSegment(8);
		}

		public static MessageBuilder FromReader(ByteBuffer a)
		{
			// Starts from a default struct; Read attaches it and returns the attached copy.
			return Read(a, default(MessageBuilder));
		}

		public static void WritePayload(BufferBuilder a, ByteBlob b)
		{
			a.AddOffset(2, b.Value, 0);
		}

		public void UnpackTo(LicensePayload a)
		{
			a.SetSequence(ReadField4());
			a.SetLength(ReadField6());
			a.SetPayload(new List<byte>());
			// Copies the vector one byte at a time. An absent vector gives a length of 0, so the
			// payload list stays empty.
			for (int i = 0; i < GetPayloadLength(); i++)
			{
				a.GetPayload().Add(ReadByteAt(i));
			}
			a.SetFlags(ReadField10());
		}

		public static void WriteField0(BufferBuilder a, uint b)
		{
			a.AddUInt32(0, b, 0u);
		}

		public static ByteBlob WriteBytes(BufferBuilder a, byte[] b)
		{
			a.StartVector(1, b.Length, 1);
			a.AddArray(b);
			return a.EndVector();
		}

		public static void WriteField1(BufferBuilder a, uint b)
		{
			a.AddUInt32(1, b, 0u);
		}

		public int GetPayloadLength()
		{
			int num = table.GetVtableOffset(8);
			if (num == 0)
			{
				return 0;
			}
			return table.GetVectorLength(num);
		}

		/// <summary>
		/// Because MessageBuilder is a struct, Attach changes only this copy. Returning this hands
		/// the attached copy back to the caller, and Read depends on that.
		/// </summary>
		public MessageBuilder Reset(int a, ByteBuffer b)
		{
			Attach(a, b);
			return this;
		}

		public static void EnsureRuntimeLoaded()
		{
			SizeConstants.Initialize();
		}

		public ByteBuffer GetReader()
		{
			return table.GetBuffer();
		}

		public LicensePayload ToBuilder()
		{
			LicensePayload licensePayload = new LicensePayload();
			UnpackTo(licensePayload);
			return licensePayload;
		}

		public static Handle<MessageBuilder> WrapResult(BufferBuilder a)
		{
			return new Handle<MessageBuilder>(a.EndTable());
		}

		/// <summary>
		/// The byte vector d must already be finished before this starts the table, because the
		/// table holds only its offset. WriteFromBuilder builds the vector first for that reason.
		/// </summary>
		public static Handle<MessageBuilder> WriteMessage(BufferBuilder a, uint b, uint c, ByteBlob d, uint e)
		{
			// 4 is the number of slots, 0 to 3, written below.
			a.StartTable(4);
			WriteField3(a, e);
			WritePayload(a, d);
			WriteField1(a, c);
			WriteField0(a, b);
			return WrapResult(a);
		}

		public uint ReadField6()
		{
			int num = table.GetVtableOffset(6);
			if (num == 0)
			{
				return 0u;
			}
			return table.GetBuffer().GetUInt32(num + table.GetPosition());
		}

		public bool TryWriteField4(uint a)
		{
			int num = table.GetVtableOffset(4);
			if (num != 0)
			{
				table.GetBuffer().PutUInt32(num + table.GetPosition(), a);
				return true;
			}
			return false;
		}

		public bool TryWriteField10(uint a)
		{
			int num = table.GetVtableOffset(10);
			if (num != 0)
			{
				table.GetBuffer().PutUInt32(num + table.GetPosition(), a);
				return true;
			}
			return false;
		}

		public byte[] ReadBytes8()
		{
			return table.GetVectorArray<byte>(8);
		}

		public uint ReadField4()
		{
			int num = table.GetVtableOffset(4);
			if (num == 0)
			{
				return 0u;
			}
			return table.GetBuffer().GetUInt32(num + table.GetPosition());
		}

		/// <summary>
		/// Does not check the index against GetPayloadLength; callers must keep it below that count.
		/// </summary>
		public byte ReadByteAt(int a)
		{
			int num = table.GetVtableOffset(8);
			if (num == 0)
			{
				return 0;
			}
			return table.GetBuffer().GetByte(table.GetVectorStart(num) + a);
		}

		public void Attach(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Attach(a, b);
		}

		public static void StartBytesVector(BufferBuilder a, int b)
		{
			a.StartVector(1, b, 1);
		}

		/// <summary>
		/// Adds the bytes from last to first, one at a time; WriteFromBuilder uses this form rather
		/// than WriteBytes.
		/// </summary>
		public static ByteBlob WriteBytesReversed(BufferBuilder a, byte[] b)
		{
			a.StartVector(1, b.Length, 1);
			for (int num = b.Length - 1; num >= 0; num--)
			{
				a.AddByte(b[num]);
			}
			return a.EndVector();
		}

		public bool TryWriteByte(int a, byte b)
		{
			int num = table.GetVtableOffset(8);
			if (num != 0)
			{
				table.GetBuffer().PutByte(table.GetVectorStart(num) + a, b);
				return true;
			}
			return false;
		}

		public static void StartTable(BufferBuilder a)
		{
			a.StartTable(4);
		}

		public static MessageBuilder Read(ByteBuffer a, MessageBuilder b)
		{
			// The int at the buffer's current position is an offset relative to that position. For
			// example, at position 16 a stored value of 12 attaches the table at 28.
			return b.Reset(a.GetInt32(a.GetPosition()) + a.GetPosition(), a);
		}

		public static void WriteField3(BufferBuilder a, uint b)
		{
			a.AddUInt32(3, b, 0u);
		}

		public static Handle<MessageBuilder> WriteFromBuilder(BufferBuilder a, LicensePayload b)
		{
			if (b == null)
			{
				// A null payload gives a default handle, and nothing is written.
				return default(Handle<MessageBuilder>);
			}
			ByteBlob c = default(ByteBlob);
			if (b.GetPayload() != null)
			{
				byte[] data = b.GetPayload().ToArray();
				// With a null payload list, c stays default and is passed to slot 2 as offset 0,
				// the same value WritePayload uses as its default.
				c = WriteBytesReversed(a, data);
			}
			return WriteMessage(a, b.GetSequence(), b.GetLength(), c, b.GetFlags());
		}

		public uint ReadField10()
		{
			int num = table.GetVtableOffset(10);
			if (num == 0)
			{
				return 0u;
			}
			return table.GetBuffer().GetUInt32(num + table.GetPosition());
		}
	}
}
