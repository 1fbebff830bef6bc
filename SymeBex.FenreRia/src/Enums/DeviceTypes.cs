namespace SymeBex.FenreRia.Enums
{
    /// <summary>
    /// Device kinds of a live source; the lower-cased name is the device type the source takes.
    /// </summary>
    public enum DeviceTypes
    {
        Video,
        Audio
    }
}
