namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Represents a widxh x height resolution.
    /// </summary>
    public struct Resolution
    {
        /// <summary>
        /// The width of the resolution in pixels.
        /// </summary>
        public int Width { get; }

        /// <summary>
        /// The height of the resolution in pixels.
        /// </summary>
        public int Height { get; }
    }
}
