namespace SoldeNia.Core.Features.Identity
{
    /// <summary>
    /// The signed-in cloud identity the presentation sources are listed for.
    /// </summary>
    public class IdentityService
    {
    }
}
