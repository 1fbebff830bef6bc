namespace SymeBex.Enums
{
    /// <summary>
    /// Where a Rayfin camera's media storage is mounted: adopted as internal storage, or as a
    /// portable (external) card.
    /// </summary>
    public enum RayfinExternalStorageType
    {
        Unknown,
        InnerSD,
        ExternalSD,
    }
}
