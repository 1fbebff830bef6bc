/*
 * Holds the dependencies and run state of a profile service. IsExecutingProfile drives CanRun, and
 * LastExecutedProfile pairs an integer with a timestamp; both can be set only from inside the
 * class.
 */
using MPLATFORMLib;
using SoldeNia.Core.Features.Client;
using SymeBex.Settings;
using DravaFen.ViewModels;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Services;
using System;

namespace DravaFen.Features.Profiles
{
    public class ProfileService
    {
        private readonly Clients.ChannelService channelService;
        private readonly int numberOfChannels;
        private readonly AutoIncrementCRUD<Profile> profileCRUD;
        private readonly ProgressService progressService;

        public bool IsExecutingProfile { get; private set; }

        private bool CanRun() => !IsExecutingProfile;

        /// <summary>
        /// Item1 is an int and Item2 a DateTime; the property is null until the class assigns it.
        /// </summary>
        public Tuple<int, DateTime> LastExecutedProfile { get; private set; }
    }
}
