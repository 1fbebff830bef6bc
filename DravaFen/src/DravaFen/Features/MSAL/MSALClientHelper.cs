using Microsoft.Identity.Client;
using System.Reflection;

namespace DravaFen.Features.MSAL;

[Obfuscation(Exclude = true)]
public class MSALClientHelper
{
    public readonly AzureADConfig AzureADConfig;
    /// <summary>
    /// The setters are private, so only this class assigns the client and AuthResult.
    /// </summary>
    public IPublicClientApplication PublicClientApplication { get; private set; }

    private PublicClientApplicationBuilder PublicClientApplicationBuilder;
    public AuthenticationResult AuthResult { get; private set; }
    public bool IsBrokerInitialized { get; private set; }
}
