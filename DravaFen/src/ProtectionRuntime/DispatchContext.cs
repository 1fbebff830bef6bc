/*
 * Pairs a mode with an untyped payload and lets the static Dispatch turn the pair into a call on a
 * BufferBuilder. A new context starts in DispatchMode.Idle with a null payload. Callers set the
 * mode and the payload separately, then call Dispatch. Dispatch switches on the mode, fetches the
 * payload through the getter for that mode's type, passes the builder and the payload to that
 * type's static method, and returns the Value of what that method gives back.
 */
namespace ProtectionRuntime
{
	public class DispatchContext
	{
		private DispatchMode mode;
		private object payload;

		public EndpointConfig GetTextPayload()
		{
			return this.GetAs<EndpointConfig>();
		}

		public void SetPayload(object a)
		{
			payload = a;
		}

		public RecordBuilder GetStreamState()
		{
			return this.GetAs<RecordBuilder>();
		}

		/// <summary>
		/// The cast uses 'as', so a payload of another type comes back as null instead of throwing;
		/// the class constraint is required because 'as' cannot target value types.
		/// </summary>
		public T GetAs<T>() where T : class
		{
			return GetPayload() as T;
		}

		public CountHolder GetCount()
		{
			return this.GetAs<CountHolder>();
		}

		public DispatchMode GetMode()
		{
			return mode;
		}

		public static int Dispatch(BufferBuilder a, DispatchContext b)
		{
			switch (b.GetMode())
			{
			// Idle and any mode not listed below land here, so nothing is passed to the builder
			// and 0 is returned.
			default:
				return 0;
			case DispatchMode.Request:
				return RequestMessage.Serialize(a, b.GetRequestMessage()).Value;
			case DispatchMode.Response:
				return RecordBlock.Pack(a, b.GetResponseMessage()).Value;
			case DispatchMode.Text:
				return TransferMessage.Serialize(a, b.GetTextPayload()).Value;
			case DispatchMode.Binary:
				return BinaryHandler.Serialize(a, b.GetBinaryPayload()).Value;
			case DispatchMode.Header:
				return BoolSlot.WriteMessage(a, b.GetHeaderBlock()).Value;
			case DispatchMode.Stream:
				return RecordEntry.CreateFromBuilder(a, b.GetStreamState()).Value;
			case DispatchMode.Flag:
				return BitFlag.Pack(a, b.GetFlag()).Value;
			case DispatchMode.Count:
				return FlatTable.CreateRoot(a, b.GetCount()).Value;
			}
		}

		public ResponseBuffer GetBinaryPayload()
		{
			return this.GetAs<ResponseBuffer>();
		}

		public void SetMode(DispatchMode a)
		{
			mode = a;
		}

		public DispatchContext()
		{
			SetMode(DispatchMode.Idle);
			SetPayload(null);
		}

		public RequestPayload GetRequestMessage()
		{
			return this.GetAs<RequestPayload>();
		}

		public SwitchState GetHeaderBlock()
		{
			return this.GetAs<SwitchState>();
		}

		public object GetPayload()
		{
			return payload;
		}

		public FlagHolder GetFlag()
		{
			return this.GetAs<FlagHolder>();
		}

		public NamedArgument GetResponseMessage()
		{
			return this.GetAs<NamedArgument>();
		}
	}
}
