namespace SoldeNia.Core.Features.MAPI
{
    /// <summary>
    /// The cloud management API that sign-in, stream sign-in and the presentation sources go through.
    /// </summary>
    public class MAPIService
    {
    }
}
