using System.Collections.Generic;

namespace ProtectionRuntime
{
	/// <summary>
	/// Table of a RequestPayload: one byte vector in slot 0 (vtable offset 4). It is the Request
	/// kind of a reply and the value ReferenceValue refers to.
	/// </summary>
	public struct RequestMessage : IBinaryRecord
	{
		private FlatBufferTable table;

		public void vixmokonez(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		public RequestMessage Assign(int a, ByteBuffer b)
		{
			vixmokonez(a, b);
			return this;
		}

		/// <summary>
		/// An absent byte vector unpacks to an empty list.
		/// </summary>
		public RequestPayload Unpack()
		{
			RequestPayload payload = new RequestPayload();
			byte[] data = table.GetVectorArray<byte>(4);
			payload.azwsorgvag(new List<byte>(data ?? new byte[0]));
			return payload;
		}

		public RequestPayload CreateBody()
		{
			return Unpack();
		}

		/// <summary>
		/// A null payload gives a default handle; the bytes are written before the table is
		/// started, because nothing else can be written while a table is open.
		/// </summary>
		public static Handle<RequestMessage> Pack(BufferBuilder a, RequestPayload b)
		{
			if (b == null)
			{
				return default(Handle<RequestMessage>);
			}
			ByteBlob data = b.GetData() != null ? BinaryHandler.WriteBytes(a, b.GetData()) : default(ByteBlob);
			a.StartTable(1);
			a.AddOffset(0, data.Value, 0);
			return new Handle<RequestMessage>(a.EndTable());
		}

		public static Handle<RequestMessage> Serialize(BufferBuilder a, RequestPayload b)
		{
			return Pack(a, b);
		}
	}

	/// <summary>
	/// Table of an EndpointConfig (the Text kind of a reply), which has no fields.
	/// </summary>
	public struct TransferMessage : IBinaryRecord
	{
		private FlatBufferTable table;

		public void vixmokonez(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		public EndpointConfig ToEncoder()
		{
			return new EndpointConfig();
		}

		public static Handle<TransferMessage> Serialize(BufferBuilder a, EndpointConfig b)
		{
			if (b == null)
			{
				return default(Handle<TransferMessage>);
			}
			a.StartTable(0);
			return new Handle<TransferMessage>(a.EndTable());
		}
	}

	/// <summary>
	/// Table of a ResponseBuffer (the Binary kind of a reply): flags in slot 0 (vtable offset 4),
	/// header bytes in slot 1 (6) and body bytes in slot 2 (8). The native schema's field order is
	/// not in this repository; this is the order ExchangeBuffers reads them in.
	/// </summary>
	public struct BinaryHandler : IBinaryRecord
	{
		private FlatBufferTable table;

		public void vixmokonez(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		/// <summary>
		/// Absent flags read as 0 and absent byte vectors as empty lists.
		/// </summary>
		public ResponseBuffer Unpack()
		{
			ResponseBuffer response = new ResponseBuffer();
			int num = table.GetVtableOffset(4);
			response.SetFlags(num != 0 ? table.GetBuffer().GetUInt32(num + table.GetPosition()) : 0u);
			response.SetHeader(new List<byte>(table.GetVectorArray<byte>(6) ?? new byte[0]));
			response.SetBody(new List<byte>(table.GetVectorArray<byte>(8) ?? new byte[0]));
			return response;
		}

		public static Handle<BinaryHandler> Serialize(BufferBuilder a, ResponseBuffer b)
		{
			if (b == null)
			{
				return default(Handle<BinaryHandler>);
			}
			ByteBlob header = b.GetHeader() != null ? WriteBytes(a, b.GetHeader()) : default(ByteBlob);
			ByteBlob body = b.GetBody() != null ? WriteBytes(a, b.GetBody()) : default(ByteBlob);
			a.StartTable(3);
			a.AddOffset(2, body.Value, 0);
			a.AddOffset(1, header.Value, 0);
			a.AddUInt32(0, b.GetFlags(), 0u);
			return new Handle<BinaryHandler>(a.EndTable());
		}

		internal static ByteBlob WriteBytes(BufferBuilder a, List<byte> b)
		{
			a.StartVector(1, b.Count, 1);
			a.AddArray(b.ToArray());
			return a.EndVector();
		}
	}

	/// <summary>
	/// Table of a SwitchState (the Header kind of a reply): one bool in slot 0 (vtable offset 4).
	/// </summary>
	public struct BoolSlot : IBinaryRecord
	{
		private FlatBufferTable table;

		public void vixmokonez(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		/// <summary>
		/// An absent field reads as false.
		/// </summary>
		public SwitchState ToMessage()
		{
			SwitchState state = new SwitchState();
			int num = table.GetVtableOffset(4);
			state.SetEnabled(num != 0 && table.GetBuffer().GetByte(num + table.GetPosition()) != 0);
			return state;
		}

		public static Handle<BoolSlot> WriteMessage(BufferBuilder a, SwitchState b)
		{
			if (b == null)
			{
				return default(Handle<BoolSlot>);
			}
			a.StartTable(1);
			a.AddBool(0, b.GetEnabled(), false);
			return new Handle<BoolSlot>(a.EndTable());
		}
	}

	/// <summary>
	/// Table of a CountHolder (the Count kind of a reply): one int in slot 0 (vtable offset 4).
	/// </summary>
	public struct FlatTable : IBinaryRecord
	{
		private FlatBufferTable table;

		public void vixmokonez(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		/// <summary>
		/// Unpacks the table; an absent count reads as 0.
		/// </summary>
		public CountHolder Serialize()
		{
			CountHolder holder = new CountHolder();
			int num = table.GetVtableOffset(4);
			holder.SetCount(num != 0 ? table.GetBuffer().GetInt(num + table.GetPosition()) : 0);
			return holder;
		}

		public static Handle<FlatTable> CreateRoot(BufferBuilder a, CountHolder b)
		{
			if (b == null)
			{
				return default(Handle<FlatTable>);
			}
			a.StartTable(1);
			a.AddInt(0, b.GetCount(), 0);
			return new Handle<FlatTable>(a.EndTable());
		}
	}
}
