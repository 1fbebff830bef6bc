/*
 * Holds the collaborators for client input and output: a camera finder, a dispatcher, input
 * configuration, server ids, streamers, streaming configurations and a window grabber, each set
 * once since every field is readonly.
 */
using System.Collections.Generic;
using System.Text.Json;

using SoldeNia.Core.Models;
using DravaFen.Features.Output;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.ClientIO
{
    public class ClientIOService
    {
        private readonly OnvifCameraService cameraFinder;
        private readonly IDispatcher dispatcher;
        private readonly InputConfigurationService inputConfigurationService;
        private readonly IEnumerable<ServerId> servers;
        private readonly IEnumerable<ISoldeNiaStream> streamers;
        private readonly IStreamConfiguration[] streamingVMs;
        private readonly IWindowGrabber windowGrabber;
    }
}
