/*
 * Holds an identity service, a MAPI service and a peer service alongside a settable GroupId
 * string; the class itself defines no methods that use them.
 */
using SoldeNia.Core.Features.Client;
using SoldeNia.Core.Features.Identity;
using SoldeNia.Core.Features.MAPI;
using SoldeNia.Standard.Models;
using DravaFen.Features.Channels;
using DravaFen.Services;
using DravaFen.ViewModels;

namespace DravaFen.Features.Clients
{
    public class PresentationSourcesService
    {
        readonly IdentityService identityService;
        readonly MAPIService managementService;
        readonly PeerService peerService;
        public string GroupId { get; set; }
    }
}
