/*
 * Reads and writes a binary table with three fields in the FlatBuffers style: a type stored as an
 * int, a name string and a byte vector. These sit in slots 0, 1 and 2 and are read at vtable
 * offsets 4, 6 and 8. The static methods build a new table with a BufferBuilder, the instance
 * methods read or patch one wrapped around an existing ByteBuffer, and WriteTo and
 * CreateFromBuilder convert to and from a RecordBuilder. A field absent from the table reads as a
 * default and cannot be patched.
 */
using ProtectionRuntime;
using System;

namespace ProtectionRuntime {
	public struct RecordEntry : IBinaryRecord {
		private FlatBufferTable table;

		public static Handle<RecordEntry> Wrap( BufferBuilder builder ) {
			return new Handle<RecordEntry>(builder.gvwqpwwjay());
		}

		public static Handle<RecordEntry> Create( BufferBuilder builder, ArgumentKind statusOffset, ObjectReference domainOffset, ByteBlob sopipOffset ) {
			// The string and vector are written before this call because their offsets must
			// already exist when the table is started; the fields then go in from the last slot to
			// the first.
			builder.pvgrunutua( 3 );
			WriteData( builder, sopipOffset );
			WriteName( builder, domainOffset );
			WriteType( builder, statusOffset );
			return Wrap( builder );
		}

		public RecordBuilder ToBuilder( ) {
			RecordBuilder result = new RecordBuilder();
			WriteTo( result );
			return result;
		}

		public static RecordEntry FromTable( ByteBuffer _bb ) {
			return FromTableAt( _bb, default );
		}

		public ByteBuffer GetTable( ) {
			return table.GetBuffer();
		}

		public static ByteBlob WriteBytes( BufferBuilder builder, byte[] data ) {
			builder.hkvizyanmj( 1, data.Length, 1 );
			builder.vdueewqhbe( data );
			return builder.bqinimeptl( );
		}

		public static void WriteName( BufferBuilder a, ObjectReference name ) {
			a.hjbjkrfxui( 1, name.xfktyfdftx, 0 );
		}

		public System.Nullable<System.ArraySegment<byte>> ReadBytesSegment( ) {
			return table.GetByteSegment( 8 );
		}

		public void WriteTo( RecordBuilder t ) {
			t.apqxmyfewf( ReadType( ) );
			t.oupcvswkcq( ReadName( ) );
			// The builder's byte list is replaced by a new empty one and refilled one byte at a
			// time, so any bytes it held before are dropped.
			t.tojzpwfpsl( new System.Collections.Generic.List<byte>() );
			for( int j = 0; j < GetByteCount( ); j++ ) {
				t.xmfvxqjxta( ).Add( ReadByteAt( j ) );
			}
		}

		public string ReadName( ) {
			int ff = table.GetVtableOffset( 6 );
			// A zero vtable offset means the name was never written, which reads as null rather
			// than an empty string.
			if( ff == 0 ) {
				return null;
			}
			return table.ReadString( ff + table.GetPosition( ) );
		}

		public static void WriteType( BufferBuilder a, ArgumentKind status ) {
			a.licafytnxp( 0, ( int )status, 0 );
		}

		public static ByteBlob WriteBytesReversed( BufferBuilder builder, byte[] data ) {
			builder.hkvizyanmj( 1, data.Length, 1 );
			// Bytes are handed to the builder from last to first.
			for( int j = data.Length - 1; j >= 0; j-- ) {
				builder.qucgmlcbll( data[ j ] );
			}
			return builder.bqinimeptl( );
		}

		public static void WriteData( BufferBuilder builder, ByteBlob sopipOffset ) {
			builder.hjbjkrfxui( 2, sopipOffset.lsnprsmchk, 0 );
		}

		public static Handle<RecordEntry> CreateFromBuilder( BufferBuilder builder, RecordBuilder _o ) {
			if( _o == null )
				return default( Handle<RecordEntry> );
			// A null name or byte list in the source leaves the matching offset at its default
			// value.
			ObjectReference domainOffset = _o.jhjoojiwvw() == null ? default( ObjectReference ) : builder.ysgdnhicdc(_o.jhjoojiwvw( ) );
			ByteBlob sopipOffset = default( ByteBlob );
			if( _o.xmfvxqjxta() != null ) {
				byte[] _sopip = _o.xmfvxqjxta( ).ToArray( );
				sopipOffset = WriteBytesReversed( builder, _sopip );
			}
			return Create( builder, _o.muokdrrhbe( ), domainOffset, sopipOffset );
		}

		public static RecordEntry FromTableAt( ByteBuffer _bb, RecordEntry obj ) {
			// obj is a struct passed by value, so WithTable sets up and returns that copy; the
			// caller's own value is not changed.
			return obj.WithTable( _bb.flmkbzqxfm( _bb.czgxshmzii( ) ) + _bb.czgxshmzii( ), _bb );
		}

		public byte ReadByteAt( int j ) {
			int ff = table.GetVtableOffset( 8 );
			if( ff == 0 ) {
				return 0;
			}
			return table.GetBuffer( ).ptmranyhff( table.GetVectorStart( ff ) + j );
		}

		public byte[] ReadRawBytes( ) {
			return table.GetVectorArray<byte>( 6 );
		}

		public ArgumentKind ReadType( ) {
			int ff = table.GetVtableOffset( 4 );
			if( ff == 0 ) {
				// A missing type field reads as None.
				return ArgumentKind.None;
			}
			return ( ArgumentKind )table.GetBuffer( ).flmkbzqxfm( ff + table.GetPosition( ) );
		}

		public int GetByteCount( ) {
			int ff = table.GetVtableOffset( 8 );
			if( ff == 0 ) {
				return 0;
			}
			return table.GetVectorLength( ff );
		}

		public bool TryWriteType( ArgumentKind status ) {
			// Patching works only in place: if the field was never written there is no slot to
			// overwrite, and false is returned.
			int uxi = table.GetVtableOffset( 4 );
			if( uxi != 0 ) {
				table.GetBuffer( ).fiessomnxc( uxi + table.GetPosition( ), ( int )status );
				return true;
			}
			return false;
		}

		public RecordEntry WithTable( int a, ByteBuffer b ) {
			Init( a, b );
			return this;
		}

		public static void StartDataVector( BufferBuilder a, int totalSize ) {
			a.hkvizyanmj( 1, totalSize, 1 );
		}

		public bool TryWriteByteAt( int j, byte value ) {
			int ff = table.GetVtableOffset( 8 );
			if( ff == 0 ) {
				return false;
			}
			table.GetBuffer( ).dysxiuakhg( table.GetVectorStart( ff ) + j, value );
			return true;
		}

		public static void StartTable( BufferBuilder a ) {
			a.pvgrunutua( 3 );
		}

		public void Init( int a, ByteBuffer b ) {
			table = new FlatBufferTable( a, b );
		}

		void IFlatTable.vixmokonez( int a, ByteBuffer b ) {
			Init( a, b );
		}

		public System.Nullable<System.ArraySegment<byte>> ReadAltBytesSegment( ) {
			return table.GetByteSegment( 6 );
		}

		public byte[] ReadByteArray( ) {
			return table.GetVectorArray<byte>( 8 );
		}

		public static void EnsureNativeLoaded( ) {
			SizeConstants.Initialize();
		}
	}
}
