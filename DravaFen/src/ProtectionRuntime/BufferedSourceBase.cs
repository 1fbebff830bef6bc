using System;

namespace ProtectionRuntime
{
    /// <summary>
    /// The byte array under a ByteBuffer. GetLength is the array's length, the limit every
    /// ByteBuffer access is checked against.
    /// </summary>
    public abstract class BufferedSourceBase
    {
        public abstract byte[] GetBuffer();

        public abstract int GetLength();

        /// <summary>
        /// Grows the storage to newSize bytes, keeping the present bytes at its end, so that a
        /// message written from the back keeps its place relative to the end.
        /// </summary>
        public abstract void GrowFront(int newSize);
    }

    /// <summary>
    /// Storage over a plain byte array, which it uses as given without copying until it grows.
    /// </summary>
    public class GrowableByteBuffer : BufferedSourceBase
    {
        private byte[] buffer;

        public GrowableByteBuffer(byte[] buffer)
        {
            this.buffer = buffer;
        }

        public override byte[] GetBuffer()
        {
            return buffer;
        }

        public override int GetLength()
        {
            return buffer.Length;
        }

        public override void GrowFront(int newSize)
        {
            byte[] grown = new byte[newSize];
            Buffer.BlockCopy(buffer, 0, grown, newSize - buffer.Length, buffer.Length);
            buffer = grown;
        }
    }
}
