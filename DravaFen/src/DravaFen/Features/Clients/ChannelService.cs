/*
 * Groups what a set of channels needs: arrays of capture, presentation, file-class, live and
 * streaming sources and of network statistics services, next to single shared services for ONVIF
 * cameras, presentations, progress, RTSP grabbing and a dispatcher.
 */
using System;
using System.Collections.Generic;
using SoldeNia.Core.Features.Client;
using SoldeNia.Standard.Models;
using DravaFen.ViewModels;
using SymeBex;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Features.Clients;

/// <summary>
/// Holds one array per source kind; numberOfChannels gives how many channels the service covers.
/// </summary>
public class ChannelService
{
    private readonly OnvifCameraService cameraFinder;
    private readonly CaptureSourceVM[] captureSources;
    private readonly PresentationInputVM[] cloudSources;
    private readonly IDispatcher dispatcher;
    private readonly SoldeNiaFileClass[] ethernetSources;
    private readonly LiveSourceVM[] livesources;
    private readonly NetworkStatsService[] networkStatsServices;
    private readonly Int32 numberOfChannels;
    private readonly PresentationSourcesService presentationService;
    private readonly ProgressService progressService;
    private readonly IRTSPGrabber rtspGrabber;
    private readonly SoldeNiaMultiStreamingVM[] streamingVMs;
    /// <summary>
    /// The only field that is not readonly, so the presentation list can be replaced after
    /// construction while every array and service stays fixed.
    /// </summary>
    private IEnumerable<Presentation> presentations;
}
