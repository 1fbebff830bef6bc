namespace ProtectionRuntime
{
    /// <summary>
    /// A struct, so each copy carries its own Value; changing one leaves the others unchanged.
    /// </summary>
    public struct ObjectReference
    {
        public int Value;

        public ObjectReference(int value)
        {
            Value = value;
        }
    }
}
