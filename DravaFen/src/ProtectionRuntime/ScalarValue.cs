/*
 * Reads and writes a one-field table holding a 32-bit int in a flat binary buffer, and converts it
 * to and from an IntValueBox. Pack writes a box through CreateValue. After GetRoot or Wrap binds a
 * buffer, Value reads the int and TrySetValue overwrites it in place.
 */
namespace ProtectionRuntime
{
	public struct ScalarValue : IBinaryRecord
	{
		private FlatBufferTable table;

		public bool TrySetValue(int a)
		{
			// Overwrites only when the field is present in the buffer. An absent field cannot be
			// added in place, so the method returns false and changes nothing.
			int num = table.GetVtableOffset(4);
			if (num != 0)
			{
				table.GetBuffer().PutInt(num + table.GetPosition(), a);
				return true;
			}
			return false;
		}

		public static Handle<ScalarValue> CreateValue(BufferBuilder a, int b)
		{
			a.StartTable(1);
			AddValue(a, b);
			return EndValue(a);
		}

		public void Init(int a, ByteBuffer b)
		{
			table = new FlatBufferTable(a, b);
		}

		void IFlatTable.vixmokonez(int a, ByteBuffer b)
		{
			Init(a, b);
		}

		public static ScalarValue GetRootAs(ByteBuffer a, ScalarValue b)
		{
			return b.Wrap(a.GetInt(a.Position()) + a.Position(), a);
		}

		public IntValueBox Unpack()
		{
			IntValueBox box = new IntValueBox();
			UnpackTo(box);
			return box;
		}

		public static Handle<ScalarValue> EndValue(BufferBuilder a)
		{
			return new Handle<ScalarValue>(a.EndTable());
		}

		public static void EnsureInitialized()
		{
			SizeConstants.Initialize();
		}

		public int Value()
		{
			int num = table.GetVtableOffset(4);
			// An absent field reads as 0, so an absent field and a stored 0 look the same.
			return (num != 0) ? table.GetBuffer().GetInt(num + table.GetPosition()) : 0;
		}

		public static Handle<ScalarValue> Pack(BufferBuilder a, IntValueBox b)
		{
			if (b == null)
			{
				return default(Handle<ScalarValue>);
			}
			return CreateValue(a, b.GetValue());
		}

		public ByteBuffer ByteBuffer()
		{
			return table.GetBuffer();
		}

		public ScalarValue Wrap(int a, ByteBuffer b)
		{
			Init(a, b);
			return this;
		}

		public void UnpackTo(IntValueBox a)
		{
			a.SetValue(Value());
		}

		public static ScalarValue GetRoot(ByteBuffer a)
		{
			return GetRootAs(a, default(ScalarValue));
		}

		public static void AddValue(BufferBuilder a, int b)
		{
			a.AddInt(0, b, 0);
		}

		public static void StartValue(BufferBuilder a)
		{
			a.StartTable(1);
		}
	}
}
