/*
 * Gives a struct view over a 64-byte slot in a shared buffer. Pack writes a key's bytes into a
 * builder and returns a handle, and Unpack copies the slot back into a new KeyBuffer. ReadByte and
 * WriteByte address the slot through its offset, so Initialize or WithConfig must run before any
 * read or write.
 */
namespace ProtectionRuntime
{
    public struct KeyBlock : IBinaryRecord
    {
        private BufferSlice slice;

        public static Handle<KeyBlock> Pack(BufferBuilder builder, KeyBuffer key)
        {
            // A null key produces the default handle, and nothing is written to the builder.
            if (key == null)
            {
                return default(Handle<KeyBlock>);
            }
            byte[] array = key.Key();
            return LoadFromBytes(builder, array);
        }

        public KeyBuffer Unpack()
        {
            KeyBuffer keyBuffer = new KeyBuffer();
            FillBuffer(keyBuffer);
            return keyBuffer;
        }

        public void Initialize(int offset, ByteBuffer buffer)
        {
            slice = new BufferSlice(offset, buffer);
        }

        void IFlatTable.vixmokonez(int a, ByteBuffer b)
        {
            Initialize(a, b);
        }

        public void FillBuffer(KeyBuffer key)
        {
            // A fresh 64-byte array replaces whatever array the key held before.
            key.Key(new byte[64]);
            for (int i = 0; i < 64; i++)
            {
                key.Key()[i] = ReadByte(i);
            }
        }

        public static Handle<KeyBlock> LoadFromBytes(BufferBuilder builder, byte[] bytes)
        {
            builder.iemwwygxtx(1, 64);
            // Writes from index 63 down to 0. The loop reads bytes[63] first, so an array shorter
            // than 64 throws IndexOutOfRangeException before anything is written.
            for (int num = 64; num > 0; num--)
            {
                builder.kuxvmhbwvl(bytes[num - 1]);
            }
            return new Handle<KeyBlock>(builder.euuzeqbokv());
        }

        public ByteBuffer GetEngine()
        {
            return slice.GetBuffer();
        }

        public KeyBlock WithConfig(int offset, ByteBuffer buffer)
        {
            // This mutates the struct it is called on and then returns a copy of it.
            Initialize(offset, buffer);
            return this;
        }

        public void WriteByte(int index, byte value)
        {
            slice.GetBuffer().dysxiuakhg(slice.GetSlotOffset() + index, value);
        }

        public byte ReadByte(int index)
        {
            return slice.GetBuffer().ptmranyhff(slice.GetSlotOffset() + index);
        }
    }
}
