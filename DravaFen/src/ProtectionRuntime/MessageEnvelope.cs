namespace ProtectionRuntime
{
	/// <summary>
	/// Holds one message to send together with its kind, which says how Pack serializes it; the
	/// request-side counterpart of DispatchContext.
	/// </summary>
	public class MessageEnvelope
	{
		private MessageKind kind;
		private object payload;

		public void jocnxokeyv(object a)
		{
			payload = a;
		}

		public void bbagleermq(MessageKind a)
		{
			kind = a;
		}

		public MessageKind GetKind()
		{
			return kind;
		}

		public object GetPayload()
		{
			return payload;
		}

		/// <summary>
		/// Picks the serializer from the kind and returns the offset of the message's table.
		/// </summary>
		public static int Pack(BufferBuilder a, MessageEnvelope b)
		{
			switch (b.GetKind())
			{
			default:
				return 0;
			case MessageKind.gjzimrngue:
			case MessageKind.gmpkolavzd:
				// VoidMessage and RuntimeBootstrap have no fields: an empty table.
				a.StartTable(0);
				return a.EndTable();
			case MessageKind.penwyokxkn:
				a.StartTable(1);
				a.AddInt(0, ((IndexHolder)b.GetPayload()).GetIndex(), 0);
				return a.EndTable();
			case MessageKind.ifjpmtqokj:
				return ReferenceValue.Pack(a, b.GetPayload() as ReferenceObject).Value;
			case MessageKind.umakhsxnga:
				return BufferTable.Pack(a, b.GetPayload() as SessionState).Value;
			case MessageKind.dktefdtdmm:
				return MessageBuilder.WriteFromBuilder(a, b.GetPayload() as LicensePayload).Value;
			case MessageKind.osnzmljeqi:
				a.StartTable(1);
				a.AddUInt32(0, ((UIntValueBox)b.GetPayload()).GetValue(), 0u);
				return a.EndTable();
			case MessageKind.yhqkzyertd:
				return ScalarValue.Pack(a, b.GetPayload() as IntValueBox).Value;
			case MessageKind.sgfwropouv:
				return RuntimeOptionsTable.CreateFromBuffer(a, b.GetPayload() as RuntimeOptions).Value;
			}
		}
	}

	/// <summary>
	/// Root table of a request, laid out like the reply root ReplyUnionValue: the message kind in
	/// slot 0 (vtable offset 4) and the message table in slot 1 (vtable offset 6).
	/// </summary>
	public struct RequestUnionValue
	{
		/// <summary>
		/// A holder without an envelope packs as an empty root.
		/// </summary>
		public static Handle<RequestUnionValue> PackUnion(BufferBuilder a, ValueHolder b)
		{
			if (b == null)
			{
				return default(Handle<RequestUnionValue>);
			}
			MessageEnvelope envelope = b.GetHandle();
			MessageKind kind = envelope == null ? default(MessageKind) : envelope.GetKind();
			// The message table is written before the root table is started.
			int value = envelope == null ? 0 : MessageEnvelope.Pack(a, envelope);
			a.StartTable(2);
			a.AddOffset(1, value, 0);
			a.AddByte(0, (byte)kind, 0);
			return new Handle<RequestUnionValue>(a.EndTable());
		}
	}
}
