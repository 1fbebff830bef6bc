namespace SymeBex.Overlay.Enums
{
    /// <summary>
    /// Where an overlay moves in the z-order: Up to the front, Down to the back.
    /// </summary>
    public enum Directions
    {
        Up,
        Down
    }
}
