namespace SoldeNia.Standard.Models
{
    /// <summary>
    /// A presentation its channels are grouped under.
    /// </summary>
    public class Presentation
    {
    }
}
