namespace ProtectionRuntime
{
    public class BufferHelpers
    {
        /// <summary>
        /// Moves a clone four bytes on, the size of an int. The given buffer's position is left as
        /// it was, but both share storage.
        /// </summary>
        public static ByteBuffer AdvancePastInt(ByteBuffer buffer)
        {
            ByteBuffer clone = buffer.Clone();
            clone.SetPosition(clone.GetPosition() + SizeConstants.SizeOfPrefix);
            return clone;
        }

        public static int ReadCurrentInt(ByteBuffer buffer)
        {
            // Reads at the current position without advancing it.
            return buffer.ReadInt(buffer.GetPosition());
        }
    }
}
