/*
 * Web API controller for profiles on EmbedIO, holding a channel service, a client IO service, a
 * CRUD store of profiles and a profile service. A nested helper supplies delegates that read a
 * profile's Id and Name.
 */
using System;
using System.Collections.Concurrent;
using System.Text.Json;

using EmbedIO.WebApi;

using MPLATFORMLib;

using SoldeNia.Core.Models;
using DravaFen.Features.ClientIO;
using DravaFen.Features.Clients;
using DravaFen.Features.Profiles;
using SymeBex.Settings;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.LocalAPI;

internal class RestProfileController : WebApiController
{
        private readonly ChannelService channelService;
        private readonly ClientIOService clientService;
        private readonly AutoIncrementCRUD<SoldeNia.Core.Features.Client.Profile> profileCRUD;
        private readonly ProfileService profileService;

        /// <summary>
        /// Each static delegate field starts null and can be filled from the matching method on
        /// Instance, after which one delegate is reused instead of a new one per call.
        /// </summary>
        [Serializable]
        private sealed class ProfileSelectors
        {
            public static Func<SoldeNia.Core.Features.Client.Profile, int> IdSelector;
            public static Func<SoldeNia.Core.Features.Client.Profile, string> NameSelector;
            public static readonly ProfileSelectors Instance = new ProfileSelectors();

            internal int SelectId(SoldeNia.Core.Features.Client.Profile p)
            {
                return p.Id;
            }

            internal string SelectName(SoldeNia.Core.Features.Client.Profile p)
            {
                return p.Name;
            }
        }
    }
