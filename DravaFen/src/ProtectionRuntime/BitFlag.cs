namespace ProtectionRuntime;
/// <summary>
/// FlatBuffers-style table with a single bool field in vtable slot 4, which is field index 0.
/// </summary>
public struct BitFlag : IBinaryRecord
{
    private FlatBufferTable table;
    public static void StartTable(BufferBuilder builder)
    {
        // Starts a one-field table. The flag must then be added and the table ended, as
        // CreateHandle does.
        builder.StartTable(fieldCount: 1);
    }
    public FlagHolder Unpack()
    {
        FlagHolder holder = new FlagHolder();
        CollectInto(holder);
        return holder;
    }
    public static BitFlag FromSource(ByteBuffer buffer)
    {
        // Reads the root offset at the buffer's current position and places the table relative to
        // that position.
        return Wrap(buffer, default(BitFlag));
    }
    public ByteBuffer Buffer()
    {
        return table.GetBuffer();
    }
    public static Handle<BitFlag> Pack(BufferBuilder builder, FlagHolder source)
    {
        // A null source gives a default handle with Value 0, and nothing is written to the
        // builder.
        if(source == null)
        {
            return default(Handle<BitFlag>);
        }
        return CreateHandle(builder, source.GetFlag());
    }
    public void Init(int position, ByteBuffer buffer)
    {
        table = new FlatBufferTable(position, buffer);
    }
    void IFlatTable.vixmokonez(int a, ByteBuffer b)
    {
        Init(a, b);
    }
    public BitFlag WithBlock(int position, ByteBuffer buffer)
    {
        Init(position, buffer);
        return this;
    }
    public static void InitializeNative()
    {
        SizeConstants.Initialize();
    }
    /// <summary>
    /// Changes the flag inside the existing buffer without rebuilding it. This only works when the
    /// field was written. If the vtable offset is 0, nothing changes and false is returned.
    /// </summary>
    public bool TrySetFlag(bool value)
    {
        // Offset 4 is the first field slot, right after the two 16-bit vtable header entries.
        int num = table.GetVtableOffset(4);
        if(num != 0)
        {
            table.GetBuffer().PutByte(num + table.GetPosition(), (byte)(value ? 1 : 0));
            return true;
        }
        return false;
    }
    public static Handle<BitFlag> CreateHandle(BufferBuilder builder, bool flag)
    {
        builder.StartTable(fieldCount: 1);
        // Passes useDefaultValues false, so a false value that equals the default may be left out.
        // Readers then see an offset of 0 and fall back to false, and TrySetFlag cannot change
        // that field later.
        WriteFlag(builder, flag);
        return ToHandle(builder);
    }
    public static BitFlag Wrap(ByteBuffer buffer, BitFlag target)
    {
        // The table position is the stored root offset plus the current buffer position. For
        // example, offset 12 at position 4 gives a table at 16.
        return target.WithBlock(buffer.GetInt(buffer.GetPosition()) + buffer.GetPosition(), buffer);
    }
    public static Handle<BitFlag> ToHandle(BufferBuilder builder)
    {
        return new Handle<BitFlag>(builder.EndTable());
    }
    public void CollectInto(FlagHolder target)
    {
        target.SetFlag(GetFlag());
    }
    public bool GetFlag()
    {
        int num = table.GetVtableOffset(4);
        if(num == 0)
        {
            // An absent field reads as false, the default for this field.
            return false;
        }
        // Any nonzero byte counts as true.
        return table.GetBuffer().GetByte(num + table.GetPosition()) != 0;
    }
    public static void WriteFlag(BufferBuilder builder, bool flag)
    {
        builder.AddBool(0, flag, useDefaultValues: false);
    }
}
