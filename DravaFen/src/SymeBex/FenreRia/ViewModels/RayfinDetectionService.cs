using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Inspector.WPF.UI.Views;
using DravaFen.Features.Rayfin;
using DravaFen.Views;
using SymeBex.Communicators.DataTypes;
using SymeBex.DVROverlay;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Views;
using SymeBex.SubCUI.Services;
using System.Collections;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;

namespace SymeBex.FenreRia.ViewModels
{
    public partial class RayfinDetectionService: ObservableObject
    {
        private readonly IDispatcher dispatcher;
        private readonly RayfinUpdateService rayfinUpdateService;
        private readonly IRTSPGrabber rtspGrabber;
        /// <summary>
        /// Holds cameras reported before they are added to Cameras.
        /// </summary>
        private readonly IList<IOnvifCamera> tempCameras;

        /// <summary>
        /// Null means the connection state has not been determined yet.
        /// </summary>
        public bool? IsConnected
        {
            get => isConnected;
        }

        private bool? isConnected;
        public ObservableCollection<RayfinCameraControlVM> Cameras { get; }

        /// <summary>
        /// Forwards finder events to the handler that processes found cameras.
        /// </summary>
        private void OnCameraFound(object s, IOnvifCamera e)
        {
            CameraFinder_CameraFound(s, e);
        }

        public RayfinDetectionService(IOnvifCameraFinder cameraFinder, RayfinUpdateService rayfinUpdateService, IRTSPGrabber rtspGrabber, IDispatcher dispatcher)
        {
            this.rayfinUpdateService = rayfinUpdateService;
            this.rtspGrabber = rtspGrabber;
            this.dispatcher = dispatcher;
            tempCameras = new List<IOnvifCamera>();
            Cameras = new ObservableCollection<RayfinCameraControlVM>();
            cameraFinder.CameraFound += OnCameraFound;
            cameraFinder.SearchComplete += CameraFinder_SearchComplete;
            cameraFinder.Start();
        }

        /// <summary>
        /// Lists a found Rayfin (told apart by its name, as RayfinCameraControlVM does) once per IP
        /// address.
        /// </summary>
        private void CameraFinder_CameraFound(object sender, IOnvifCamera e)
        {
            if (!e.CameraName.ToLower().Contains("rayfin")) return;
            dispatcher.Invoke(() =>
            {
                tempCameras.Add(e);
                lock (Sync)
                {
                    if (Cameras.FirstOrDefault(c => c.Camera.IPAddress == e.IPAddress) == null)
                    {
                        RayfinCamera camera = new RayfinCamera(e.CameraName, e.IPAddress, rayfinUpdateService.IsUpdateAvailable);
                        Cameras.Add(new RayfinCameraControlVM(camera, rtspGrabber));
                    }
                }
                Set(nameof(IsConnected), ref isConnected, Cameras.Count > 0);
            });
        }

        /// <summary>
        /// Drops the cameras the search round just ended did not report.
        /// </summary>
        private void CameraFinder_SearchComplete(object sender, EventArgs e)
        {
            dispatcher.Invoke(() =>
            {
                lock (Sync)
                {
                    for (int i = Cameras.Count - 1; i >= 0; i--)
                    {
                        if (tempCameras.FirstOrDefault(c => c.IPAddress == Cameras[i].Camera.IPAddress) == null)
                        {
                            Cameras.RemoveAt(i);
                        }
                    }
                }
                tempCameras.Clear();
                Set(nameof(IsConnected), ref isConnected, Cameras.Count > 0);
            });
        }


        /// <summary>
        /// Shared lock object for every instance of this service.
        /// </summary>
        private static readonly object Sync = new object();
    }
}
