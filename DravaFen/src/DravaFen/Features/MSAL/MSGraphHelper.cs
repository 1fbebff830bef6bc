/*
 * Holds Microsoft Graph settings, scopes and base URL beside an MSAL client helper; the Graph
 * client field starts null.
 */
using Microsoft.Graph;

using System.Reflection;

namespace DravaFen.Features.MSAL
{
    [Obfuscation(Exclude = true)]
    public class MSGraphHelper
    {
        public readonly MSGraphApiConfig MSGraphApiConfig;

        private readonly string[] GraphScopes;
        private readonly string MSGraphBaseUrl;

        private GraphServiceClient? _graphServiceClient;

        public MSALClientHelper MSALClient { get; }
    }
}
