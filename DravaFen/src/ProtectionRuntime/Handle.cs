namespace ProtectionRuntime;
public struct Handle<T> where T : struct
{
    /// <summary>
    /// Offset of the finished table as returned by EndTable. The value 0 comes from a null source.
    /// </summary>
    public int Value;
    public Handle(int value)
    {
        Value = value;
    }
}
