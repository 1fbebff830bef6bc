namespace SoldeNia.Core.Desktop.Models
{
    /// <summary>
    /// A camera shown on a page; pages name it through an alias only.
    /// </summary>
    public class Camera
    {
    }
}
