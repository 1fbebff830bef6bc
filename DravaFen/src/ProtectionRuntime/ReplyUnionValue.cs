/*
 * Reads and writes a two-field union table in a flat binary buffer: field 0 is a one-byte
 * DispatchMode tag and field 1 is an offset to the payload table. Writers call PackUnion, which
 * writes the payload and then calls CreateUnion. Readers bind a buffer with GetRoot or Wrap, then
 * call UnionType and ReadTable, or call Unpack to turn the payload into an object chosen by the
 * tag.
 */
namespace ProtectionRuntime
{
	public struct ReplyUnionValue : IBinaryRecord
	{
		private FlatBufferTable table;

		public static void BeginTable(BufferBuilder a)
		{
			a.StartTable(2);
		}

		public TTable? ReadTable<TTable>() where TTable : struct, IBinaryRecord
		{
			// Vtable offset 6 is field 1, the payload offset. A value of 0 means the field is
			// absent and gives null; otherwise the table at that position is read as TTable. The
			// caller picks TTable to match UnionType, because the type is not checked here.
			int num = table.GetVtableOffset(6);
			return (num != 0) ? new TTable?(table.ReadTable<TTable>(num + table.GetPosition())) : null;
		}

		public static void AddUnionType(BufferBuilder a, DispatchMode b)
		{
			a.AddByte(0, (byte)b, 0);
		}

		/// <summary>
		/// Gives the target a fresh context carrying the mode from the tag, then reads the payload
		/// as the table type tied to that mode and stores its converted form. An absent payload
		/// stores null. A mode with no case, such as Idle, leaves the payload unset.
		/// </summary>
		public void UnpackTo(UnionObject a)
		{
			a.SetContext(new DispatchContext());
			a.GetContext().SetMode(UnionType());
			switch (UnionType())
			{
			case DispatchMode.Request:
				if (this.ReadTable<RequestMessage>().HasValue)
				{
					var tableOffset = this.ReadTable<RequestMessage>().Value.CreateBody();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Response:
				if (this.ReadTable<RecordBlock>().HasValue)
				{
					var tableOffset = this.ReadTable<RecordBlock>().Value.ToFieldReader();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Text:
				if (this.ReadTable<TransferMessage>().HasValue)
				{
					var tableOffset = this.ReadTable<TransferMessage>().Value.ToEncoder();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Binary:
				if (this.ReadTable<BinaryHandler>().HasValue)
				{
					var tableOffset = this.ReadTable<BinaryHandler>().Value.Unpack();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Header:
				if (this.ReadTable<BoolSlot>().HasValue)
				{
					var tableOffset = this.ReadTable<BoolSlot>().Value.ToMessage();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Stream:
				if (this.ReadTable<RecordEntry>().HasValue)
				{
					var tableOffset = this.ReadTable<RecordEntry>().Value.ToBuilder();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Flag:
				if (this.ReadTable<BitFlag>().HasValue)
				{
					var tableOffset = this.ReadTable<BitFlag>().Value.Unpack();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			case DispatchMode.Count:
				if (this.ReadTable<FlatTable>().HasValue)
				{
					var tableOffset = this.ReadTable<FlatTable>().Value.Serialize();
					a.GetContext().SetPayload(tableOffset);
				}
				else
				{
					a.GetContext().SetPayload(null);
				}
				break;
			}
		}

		public DispatchMode UnionType()
		{
			int num = table.GetVtableOffset(4);
			// Vtable offset 4 is field 0. When the field is absent the tag reads as Idle;
			// otherwise the single byte at the field's position is cast to DispatchMode.
			return (num == 0) ? DispatchMode.Idle : ((DispatchMode)table.GetBuffer().Get(num + table.GetPosition()));
		}

		public static Handle<ReplyUnionValue> PackUnion(BufferBuilder a, UnionObject b)
		{
			if (b == null)
			{
				return default(Handle<ReplyUnionValue>);
			}
			// A missing context packs as Idle with a payload offset of 0.
			DispatchMode mode = ((b.GetContext() == null) ? DispatchMode.Idle : b.GetContext().GetMode());
			// The payload is written first because CreateUnion needs its offset c as an argument
			// before it opens the union table.
			int c = ((b.GetContext() == null) ? 0 : DispatchContext.Dispatch(a, b.GetContext()));
			return CreateUnion(a, mode, c);
		}

		public static void EnsureInitialized()
		{
			SizeConstants.Initialize();
		}

		public static Handle<ReplyUnionValue> CreateUnion(BufferBuilder a, DispatchMode b, int c)
		{
			a.StartTable(2);
			AddValue(a, c);
			AddUnionType(a, b);
			return EndUnion(a);
		}

		public static ReplyUnionValue GetRoot(ByteBuffer a)
		{
			return InitRoot(a, default(ReplyUnionValue));
		}

		public static ReplyUnionValue InitRoot(ByteBuffer a, ReplyUnionValue b)
		{
			// The int at the buffer's position is a relative offset to the root table. For
			// example, position 0 holding 12 places the table at 12.
			return b.Wrap(a.GetInt(a.Position()) + a.Position(), a);
		}

		public ByteBuffer ByteBuffer()
		{
			return table.GetBuffer();
		}

		/// <summary>
		/// Because this is a struct, Init changes this copy and the copy is returned, so callers
		/// must keep the return value. The b passed to InitRoot is left unchanged for its caller.
		/// </summary>
		public ReplyUnionValue Wrap(int a, ByteBuffer b)
		{
			Init(a, b);
			return this;
		}

		public static void AddValue(BufferBuilder a, int b)
		{
			a.AddOffset(1, b, 0);
		}

		public UnionObject Unpack()
		{
			UnionObject unionObject = new UnionObject();
			UnpackTo(unionObject);
			return unionObject;
		}

		public void Init(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Init(a, b);
		}

		public static Handle<ReplyUnionValue> EndUnion(BufferBuilder a)
		{
			return new Handle<ReplyUnionValue>(a.EndTable());
		}
	}
}
