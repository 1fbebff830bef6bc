namespace ProtectionRuntime
{
    /// <summary>
    /// Where a fixed-size struct sits inside a buffer: structs are stored in place, so the slot
    /// offset is the struct's first byte.
    /// </summary>
    public struct BufferSlice
    {
        private int slotOffset;
        private ByteBuffer buffer;

        public BufferSlice(int slotOffset, ByteBuffer buffer)
        {
            this.slotOffset = slotOffset;
            this.buffer = buffer;
        }

        public ByteBuffer GetBuffer()
        {
            return buffer;
        }

        public int GetSlotOffset()
        {
            return slotOffset;
        }
    }

    /// <summary>
    /// Offset of a finished vector, as EndVector returns it; 0 comes from a vector not written.
    /// </summary>
    public struct ByteBlob
    {
        public int Value;

        public ByteBlob(int value)
        {
            Value = value;
        }

        public int lsnprsmchk
        {
            get { return Value; }
        }
    }
}
