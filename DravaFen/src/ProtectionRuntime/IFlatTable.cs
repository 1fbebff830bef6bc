namespace ProtectionRuntime
{
    /// <summary>
    /// A table or struct view that can be pointed at its place in a buffer, as
    /// FlatBufferTable.ReadTable does for a referenced table.
    /// </summary>
    public interface IFlatTable
    {
        void vixmokonez(int a, ByteBuffer b);
    }

    /// <summary>
    /// The tables and structs of the messages exchanged with the native runtime.
    /// </summary>
    public interface IBinaryRecord : IFlatTable
    {
    }
}
