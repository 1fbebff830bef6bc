/*
 * Reads and writes a two-field binary table in the same style as RecordEntry: a uint timeout in
 * slot 0 at vtable offset 4 and a ushort in slot 1 at offset 6. Create and CreateFromBuffer build
 * it from values or from a RuntimeOptions. Unpack copies it back into a new RuntimeOptions, with
 * the ushort going to SetPriority. Missing fields read as 0.
 */
using ProtectionRuntime;

namespace ProtectionRuntime {
	public struct RuntimeOptionsTable : IBinaryRecord {
		private FlatBufferTable table;

		public static Handle<RuntimeOptionsTable> Create( BufferBuilder a, uint b, ushort c ) {
			// The timeout is written before the short field; both are scalars, so, unlike
			// RecordEntry, nothing needs to be written ahead of the table.
			a.pvgrunutua( 2 );
			WriteTimeout( a, b );
			WriteShort( a, c );
			return Wrap( a );
		}

		public void Init( int a, ByteBuffer b ) {
			table = new FlatBufferTable( a, b );
		}

		void IFlatTable.vixmokonez( int a, ByteBuffer b ) {
			Init( a, b );
		}

		public static void WriteTimeout( BufferBuilder a, uint b ) {
			a.cttgencxoj( 0, b, 0U );
		}

		public void UnpackTo( RuntimeOptions a ) {
			a.SetTimeout( ReadTimeout( ) );
			a.SetPriority( ReadShortField( ) );
		}

		public ushort ReadShortField( ) {
			int b = table.GetVtableOffset( 6 );
			// A zero offset means the field is absent and reads as 0, which is then also the
			// priority a RuntimeOptions unpacked from this table holds.
			if( b != 0 ) {
				return table.GetBuffer( ).jxkprazzcp( b + table.GetPosition( ) );
			}
			return 0;
		}

		public bool TryWriteTimeout( uint a ) {
			int b = table.GetVtableOffset( 4 );
			if( b != 0 ) {
				table.GetBuffer( ).fybgardyee( b + table.GetPosition( ), a );
				return true;
			}
			return false;
		}

		public uint ReadTimeout( ) {
			int b = table.GetVtableOffset( 4 );
			if( b != 0 ) {
				return table.GetBuffer( ).xlntxjbmgz( b + table.GetPosition( ) );
			}
			return 0U;
		}

		public static void WriteShort( BufferBuilder a, ushort b ) {
			a.eziwghiymj( 1, b, 0 );
		}

		public static Handle<RuntimeOptionsTable> Wrap( BufferBuilder a ) {
			return new Handle<RuntimeOptionsTable>( a.gvwqpwwjay( ) );
		}

		public RuntimeOptions Unpack( ) {
			RuntimeOptions options = new RuntimeOptions();
			UnpackTo( options );
			return options;
		}

		public static Handle<RuntimeOptionsTable> CreateFromBuffer( BufferBuilder a, RuntimeOptions options ) {
			// A null options yields a default handle and writes nothing to the builder.
			if( options == null ) {
				return default;
			}
			return Create( a, options.GetTimeout( ), options.GetPriority( ) );
		}

		public static void StartTable( BufferBuilder a ) {
			a.pvgrunutua( 2 );
		}

		public ByteBuffer GetTable( ) {
			return table.GetBuffer();
		}

		public bool TryWriteShortField( ushort a ) {
			int b = table.GetVtableOffset( 6 );
			if( b != 0 ) {
				table.GetBuffer( ).ymrylqunqs( b + table.GetPosition( ), a );
				return true;
			}
			return false;
		}

		public static void EnsureNativeLoaded( ) {
			SizeConstants.Initialize();
		}

		public RuntimeOptionsTable WithTable( int a, ByteBuffer b ) {
			Init( a, b );
			return this;
		}

		public static RuntimeOptionsTable FromTable( ByteBuffer a ) {
			return FromTableAt( a, default );
		}

		public static RuntimeOptionsTable FromTableAt( ByteBuffer a, RuntimeOptionsTable d2 ) {
			return d2.WithTable( a.flmkbzqxfm( a.czgxshmzii( ) ) + a.czgxshmzii( ), a );
		}
	}
}
