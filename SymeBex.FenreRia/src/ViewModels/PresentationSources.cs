/*
 * Pairs a presentation with its client channels; Channels is marked JsonIgnore, so only
 * Presentation is serialized.
 */
using Newtonsoft.Json;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Models;

using System.Collections.Generic;

namespace SymeBex.FenreRia.ViewModels
{
    /// <summary>
    /// As a record, equality compares both fields, using the channel sequence's own Equals rather
    /// than its items.
    /// </summary>
    public record PresentationSources
    {
        private Presentation presentation;

        private IEnumerable<SoldeNia.Core.Features.Client.Channel> channels;

        public Presentation Presentation
        {
            get => presentation;
            set => presentation = value;
        }

        [JsonIgnore]
        public IEnumerable<SoldeNia.Core.Features.Client.Channel> Channels
        {
            get => channels;
            set => channels = value;
        }
    }
}
