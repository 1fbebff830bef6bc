/*
 * Reads and writes a one-field binary table whose field is an offset to a nested
 * EndpointDescriptor. Readers position the table through GetRoot, GetRootAs, Wrap or Init, then
 * call Reference or Unpack. Writers call Pack, which packs the descriptor first; AddReference then
 * writes the one-field table pointing at it. Unpack copies the table into a ReferenceObject.
 */
namespace ProtectionRuntime
{
	public struct ReferenceValue : IBinaryRecord
	{
		private FlatBufferTable table;

		public EndpointDescriptor? Reference()
		{
			// Slot 4 is the first field; zero means no reference was stored and the result is
			// null.
			int num = table.GetVtableOffset(4);
			EndpointDescriptor? result;
			if (num == 0)
			{
				result = null;
			}
			else
			{
				EndpointDescriptor item = default(EndpointDescriptor);
				result = item.Assign(table.Indirect(num + table.GetPosition()), table.GetBuffer());
			}
			return result;
		}

		public static Handle<ReferenceValue> EndReference(BufferBuilder a)
		{
			return new Handle<ReferenceValue>(a.EndTable());
		}

		public static void StartReference(BufferBuilder a)
		{
			a.StartTable(1);
		}

		public static Handle<ReferenceValue> AddReference(BufferBuilder a, Handle<EndpointDescriptor> b)
		{
			// Starts a one-field table, so StartReference must not be called before this.
			a.StartTable(1);
			AddReferenceOffset(a, b);
			return EndReference(a);
		}

		public static void AddReferenceOffset(BufferBuilder a, Handle<EndpointDescriptor> b)
		{
			a.AddOffset(0, b.Value, 0);
		}

		public ByteBuffer ByteBuffer()
		{
			return table.GetBuffer();
		}

		public ReferenceObject Unpack()
		{
			ReferenceObject referenceObject = new ReferenceObject();
			UnpackTo(referenceObject);
			return referenceObject;
		}

		public void Init(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Init(a, b);
		}

		public static Handle<ReferenceValue> Pack(BufferBuilder a, ReferenceObject b)
		{
			if (b == null)
			{
				return default(Handle<ReferenceValue>);
			}
			// A null reference packs as a default handle, writing an empty offset rather than a
			// nested table.
			Handle<EndpointDescriptor> reference = ((b.GetReference() != null) ? EndpointDescriptor.Pack(a, b.GetReference()) : default(Handle<EndpointDescriptor>));
			return AddReference(a, reference);
		}

		public ReferenceValue Wrap(int a, ByteBuffer b)
		{
			Init(a, b);
			return this;
		}

		public void UnpackTo(ReferenceObject a)
		{
			// Reference() is called twice, and each call resolves the offset again; a missing
			// reference sets null on the target.
			a.SetReference(Reference().HasValue ? Reference().Value.Unpack() : null);
		}

		public static ReferenceValue GetRootAs(ByteBuffer a, ReferenceValue b)
		{
			// The root's position is the int stored at the buffer's current position plus that
			// position; for example, position 0 holding 12 places the table at 12.
			return b.Wrap(a.GetInt(a.Position()) + a.Position(), a);
		}

		public static void EnsureInitialized()
		{
			SizeConstants.Initialize();
		}

		public static ReferenceValue GetRoot(ByteBuffer a)
		{
			return GetRootAs(a, default(ReferenceValue));
		}
	}
}
