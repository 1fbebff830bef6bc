/*
 * Provides two FlatBuffers-style record views over a ByteBuffer. EncodedBlock is a fixed 16-byte
 * inline struct, read and written by index from its slot offset and copied to and from a
 * VectorData byte array. RecordBlock is a table with a kind field in vtable slot 4 and a string or
 * byte vector in slot 6. It is built with StartTable, AddOffset, AddInt and EndTable, and read
 * back through the vtable, where a missing field reads as None or null. Initialize positions
 * either struct.
 */
using System;

namespace ProtectionRuntime
{
	public struct EncodedBlock : IBinaryRecord
	{
		private BufferSlice slice;

		public static Handle<EncodedBlock> FromBytes(BufferBuilder builder, VectorData data)
		{
			if (data == null)
			{
				// A null source returns a default handle and writes nothing to the builder.
				return default(Handle<EncodedBlock>);
			}
			byte[] vector = data.InitVector();
			return WriteReversed(builder, vector);
		}

		public void Initialize(int position, ByteBuffer buffer)
		{
			slice = new BufferSlice(position, buffer);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Initialize(a, b);
		}

		public VectorData Unpack()
		{
			VectorData data = new VectorData();
			WriteTo(data);
			return data;
		}

		public void WriteByte(int index, byte value)
		{
			slice.GetBuffer().PutByte(slice.GetSlotOffset() + index, value);
		}

		public byte ReadByte(int index)
		{
			return slice.GetBuffer().GetByte(slice.GetSlotOffset() + index);
		}

		public ByteBuffer GetMemory()
		{
			return slice.GetBuffer();
		}

		public EncodedBlock WithMemory(int position, ByteBuffer buffer)
		{
			Initialize(position, buffer);
			// Because this is a struct, the method returns a repositioned copy, and chained calls
			// use that copy.
			return this;
		}

		public void WriteTo(VectorData data)
		{
			// A new 16-byte array is set before copying, so the target never shares memory with
			// the buffer.
			data.SetInitVector(new byte[16]);
			for (int i = 0; i < 16; i++)
			{
				data.InitVector()[i] = ReadByte(i);
			}
		}

		public static Handle<EncodedBlock> WriteReversed(BufferBuilder builder, byte[] vector)
		{
			// Reserves 16 bytes at 1-byte alignment. The builder fills from the end, so the bytes
			// are written last to first, which leaves them in forward order. The returned handle
			// is the offset after the final write.
			builder.Prepare(1, 16);
			for (int i = 16; i > 0; i--)
			{
				builder.PutByte(vector[i - 1]);
			}
			return new Handle<EncodedBlock>(builder.GetOffset());
		}
	}

	public struct RecordBlock : IBinaryRecord
	{
		private FlatBufferTable table;

		public static RecordBlock FromMemory(ByteBuffer buffer)
		{
			return ParseFrom(buffer, default(RecordBlock));
		}

		public bool SetKind(ArgumentKind kind)
		{
			int offset = table.GetVtableOffset(4);
			if (offset != 0)
			{
				// The vtable lookup gives 0 for a field that was never written. So the kind can be
				// changed in place only if it was stored, and no space is ever added.
				table.GetBuffer().PutInt(offset + table.GetPosition(), (int)kind);
				return true;
			}
			return false;
		}

		public ByteBuffer GetMemory()
		{
			return table.GetBuffer();
		}

		public static Handle<RecordBlock> Pack(BufferBuilder builder, NamedArgument argument)
		{
			if (argument == null)
			{
				return default(Handle<RecordBlock>);
			}
			// A null name becomes a default reference, and no string is created.
			ObjectReference name = argument.GetName() != null ? builder.CreateString(argument.GetName()) : default(ObjectReference);
			return WriteRecord(builder, argument.GetKind(), name);
		}

		public static void WriteReference(BufferBuilder builder, ObjectReference name)
		{
			builder.AddOffset(1, name.Value, 0);
		}

		public void WriteFields(NamedArgument argument)
		{
			argument.SetKind(GetKind());
			argument.SetName(GetString());
		}

		public RecordBlock WithMemory(int position, ByteBuffer buffer)
		{
			Initialize(position, buffer);
			return this;
		}

		public void Initialize(int position, ByteBuffer buffer)
		{
			table = new FlatBufferTable(position, buffer);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Initialize(a, b);
		}

		public ArraySegment<byte>? GetSegment()
		{
			return table.GetByteSegment(6);
		}

		public NamedArgument ToFieldReader()
		{
			NamedArgument argument = new NamedArgument();
			WriteFields(argument);
			return argument;
		}

		public string GetString()
		{
			int offset = table.GetVtableOffset(6);
			if (offset == 0)
			{
				return null;
			}
			return table.ReadString(offset + table.GetPosition());
		}

		public static void ReleaseRegistry()
		{
			SizeConstants.Initialize();
		}

		public byte[] GetBytes()
		{
			return table.GetVectorArray<byte>(6);
		}

		public static void StartTable(BufferBuilder builder)
		{
			builder.StartTable(2);
		}

		public static void WriteKind(BufferBuilder builder, ArgumentKind kind)
		{
			builder.AddInt(0, (int)kind, 0);
		}

		public static Handle<RecordBlock> EndTable(BufferBuilder builder)
		{
			return new Handle<RecordBlock>(builder.EndTable());
		}

		public ArgumentKind GetKind()
		{
			int offset = table.GetVtableOffset(4);
			if (offset == 0)
			{
				// An absent kind field reads as None.
				return ArgumentKind.None;
			}
			return (ArgumentKind)table.GetBuffer().GetInt(offset + table.GetPosition());
		}

		public static Handle<RecordBlock> WriteRecord(BufferBuilder builder, ArgumentKind kind, ObjectReference name)
		{
			// The field order follows the builder's layout rules; the table is closed by
			// EndTable, which returns its offset.
			builder.StartTable(2);
			WriteReference(builder, name);
			WriteKind(builder, kind);
			return EndTable(builder);
		}

		public static RecordBlock ParseFrom(ByteBuffer buffer, RecordBlock record)
		{
			// The buffer's current position holds the relative offset of the root table; adding
			// that position gives the table's absolute start.
			return record.WithMemory(buffer.GetInt(buffer.GetPosition()) + buffer.GetPosition(), buffer);
		}
	}
}
