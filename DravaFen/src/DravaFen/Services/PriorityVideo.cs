/*
 * Groups the services and view models of one video channel into a single object of settable
 * properties, together with an integer ID. It covers input and output view models for UDP, SRT,
 * NDI, RTSP, Edge and Ethernet, and services for preview, transitions, overlay, streaming,
 * reconnection, network statistics, data receiving, media capture and pop-out. The class has no
 * logic of its own; whoever creates it assigns each property.
 */
using SoldeNia.Core.Desktop.Services;
using DravaFen.Features.Data;
using DravaFen.Features.Edge;
using DravaFen.Features.Rayfin;
using DravaFen.Features.Reconnection;
using DravaFen.Features.RTSPOutput;
using DravaFen.Features.VideoOutput;
using DravaFen.MediaCaptureWizard;
using DravaFen.ViewModels;
using SymeBex.DVR.ViewModels;
using SymeBex.Overlay.ViewModels;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;

namespace DravaFen.Services
{
    public class PriorityVideo
    {
        public TransitionerService InputTransitionerService { get; set; }

        public PreviewVM PreviewVM { get; set; }

        public UDPOutputVM UDPOutputVM { get; set; }

        public EthernetInputConfigurationService EthernetInputConfigurationService { get; set; }

        public RTSPOutputVM RTSPOutputVM { get; set; }

        public BlackboxService BlackboxService { get; set; }

        public RTSPConnectionService RTSPConnectionService { get; set; }

        public UDPInputVM UDPInputVM { get; set; }

        public SoldeNiaMultiStreamingVM SoldeNiaStreamingVM { get; set; }

        /// <summary>
        /// SRT input uses the same UDPInputVM type as UDP input; the two instances differ only in
        /// the Address and Parameters set on each.
        /// </summary>
        public UDPInputVM SRTInputVM { get; set; }

        public NDIInputVM NDIInputVM { get; set; }

        public VideoOutputVM SoldeNiaOutputVM { get; set; }

        public EdgeWebRTCInputVM EdgeInputVM { get; set; }

        public InputMonitorService InputMonitorService { get; set; }

        public RayfinService RayfinService { get; set; }

        /// <summary>
        /// SRT output likewise reuses the UDPOutputVM type that UDP output uses.
        /// </summary>
        public UDPOutputVM SRTOutputVM { get; set; }

        public DropoutCounter DropoutCounter { get; set; }

        public NetworkStatsService NetworkStatsService { get; set; }

        public SoldeNiaOverlayVM SoldeNiaOverlayVM { get; set; }

        public RayfinConnectionService RayfinConnectionService { get; set; }

        public int ID { get; set; }

        public NDIOutputVM NDIOutputVM { get; set; }

        public EdgeWebRTCOutputVM EdgeOutputVM { get; set; }

        public SignalRDataReceivingService DataReceivingService { get; set; }

        public MediaCaptureService MediaCaptureService { get; set; }

        public EthernetInputVM EthernetInputVM { get; set; }

        /// <summary>
        /// Remembers the screen the channel is shown full screen on.
        /// </summary>
        public PopoutService PopoutService { get; set; }
    }
}
