using System.Reflection;
using SoldeNia.Core.Desktop;
namespace DravaFen.Features.MSAL;
[Obfuscation(Exclude = true)]
public class AzureADConfig
{
    public string CacheDir { get; set; }
    public string ClientId { get; set; }
    public string TenantId { get; set; }
    public string RedirectURI { get; set; }
    public string CacheFileName { get; set; }
    public string Authority { get; set; }
}
