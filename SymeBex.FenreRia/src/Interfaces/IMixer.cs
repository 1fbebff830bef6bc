namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Mixes data into the video; a streamer takes its plugins from <see cref="Mixer"/>.
    /// </summary>
    public interface IMixer
    {
        MPLATFORMLib.IMPlugins Mixer { get; }
    }
}
