namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// A capture device with a live signal in a known format.
    /// </summary>
    public interface ICamera
    {
        string Format { get; }

        string VideoDevice { get; }
    }
}
