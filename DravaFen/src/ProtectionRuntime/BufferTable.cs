namespace ProtectionRuntime
{
	/// <summary>
	/// Table with two optional fields. Packing writes slots 0 and 1, which are read back through
	/// vtable offsets 4 and 6.
	/// </summary>
	public struct BufferTable : IBinaryRecord
	{
		private FlatBufferTable table;

		public static void AddSlotOneOffset(BufferBuilder builder, Handle<KeyBlock> offset)
		{
			builder.AddStruct(1, offset.Value, 0);
		}

		public static void AddSlotZeroOffset(BufferBuilder builder, Handle<EncodedBlock> offset)
		{
			builder.AddStruct(0, offset.Value, 0);
		}

		public EncodedBlock? ReadOptionalSlotFour()
		{
			// A vtable offset of 0 means the field was not written, so null is returned.
			int offset = table.GetVtableOffset(4);
			if (offset == 0)
			{
				return null;
			}
			EncodedBlock value = default(EncodedBlock);
			return new EncodedBlock?(value.WithMemory(offset + table.GetPosition(), table.GetBuffer()));
		}

		public KeyBlock? ReadOptionalSlotSix()
		{
			int offset = table.GetVtableOffset(6);
			if (offset == 0)
			{
				return null;
			}
			KeyBlock value = default(KeyBlock);
			return new KeyBlock?(value.WithConfig(offset + table.GetPosition(), table.GetBuffer()));
		}

		public SessionState Unpack()
		{
			SessionState state = new SessionState();
			UnpackTo(state);
			return state;
		}

		/// <summary>
		/// The root offset is stored as an int at the buffer's current position and is relative to
		/// that position.
		/// </summary>
		public static BufferTable InitFromBuffer(ByteBuffer buffer, BufferTable target)
		{
			return target.Assign(buffer.GetInt(buffer.GetPosition()) + buffer.GetPosition(), buffer);
		}

		public static BufferTable GetRootAs(ByteBuffer buffer)
		{
			return InitFromBuffer(buffer, default(BufferTable));
		}

		public ByteBuffer GetByteBuffer()
		{
			return table.GetBuffer();
		}

		public BufferTable Assign(int position, ByteBuffer buffer)
		{
			Init(position, buffer);
			return this;
		}

		public static Handle<BufferTable> CreateOffset(BufferBuilder builder)
		{
			return new Handle<BufferTable>(builder.EndObject());
		}

		public void UnpackTo(SessionState state)
		{
			// Fields that are absent unpack to null instead of empty values.
			state.SetInitVector(ReadOptionalSlotFour().HasValue ? ReadOptionalSlotFour().Value.Unpack() : null);
			state.SetKey(ReadOptionalSlotSix().HasValue ? ReadOptionalSlotSix().Value.Unpack() : null);
		}

		public static void InitializeBuilder()
		{
			SizeConstants.Initialize();
		}

		public static void StartTable(BufferBuilder builder)
		{
			// Reserves two fields, matching the two Add calls in Pack.
			builder.StartObject(2);
		}

		public void Init(int position, ByteBuffer buffer)
		{
			table = new FlatBufferTable(position, buffer);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Init(a, b);
		}

		/// <summary>
		/// A null state packs to a default handle without starting a table.
		/// </summary>
		public static Handle<BufferTable> Pack(BufferBuilder builder, SessionState state)
		{
			if (state == null)
			{
				return default(Handle<BufferTable>);
			}
			StartTable(builder);
			// Both child objects are created before EndObject is reached, inside the open table.
			AddSlotZeroOffset(builder, EncodedBlock.FromBytes(builder, state.GetInitVector()));
			AddSlotOneOffset(builder, KeyBlock.Pack(builder, state.GetKey()));
			return CreateOffset(builder);
		}
	}
}
