/*
 * Keeps the Cameras list in step with what an ONVIF camera finder reports. The constructor
 * attaches both handlers and then starts the search. Each found camera is recorded for the current
 * round, and a control view model is added unless one with the same IP address is already listed.
 * When a search completes, listed cameras not found in that round are removed and the record is
 * cleared. Both handlers do their work through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GalaSoft.MvvmLight;
using SoldeNia.Core.Desktop.Interfaces;
using DravaFen.Services;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Interfaces;

namespace SymeBex.FenreRia.ViewModels
{
    public class OnvifCameraService : ObservableObject
    {
        /// <summary>
        /// Static, so one lock guards changes to Cameras across all instances.
        /// </summary>
        static readonly object Sync = new object();
        readonly IOnvifCameraFinder cameraFinder;
        readonly IDispatcher dispatcher;
        readonly IRTSPGrabber rtspGrabber;
        /// <summary>
        /// Cameras reported since the last SearchComplete. A camera reported twice is stored twice,
        /// but the code only checks whether an address is present.
        /// </summary>
        readonly IList<IOnvifCamera> tempCameras = new List<IOnvifCamera>();
        bool? isConnected = false;

        public OnvifCameraService(IOnvifCameraFinder cameraFinder, IRTSPGrabber rtspGrabber, IDispatcher dispatcher)
        {
            this.cameraFinder = cameraFinder;
            this.rtspGrabber = rtspGrabber;
            this.dispatcher = dispatcher;
            cameraFinder.CameraFound += CameraFinder_CameraFound;
            cameraFinder.SearchComplete += CameraFinder_SearchComplete;
            // Started after both handlers are attached, so events raised right away still reach
            // them.
            cameraFinder.Start();
        }

        [SuppressMessage("Usage", "CA2227:Collection properties should be read only", Justification = "<Pending>")]
        [SuppressMessage("Performance", "CA1819:Properties should not return arrays", Justification = "<Pending>")]
        public ObservableCollection<OnvifCameraControlVM> Cameras { get; } = new ObservableCollection<OnvifCameraControlVM>();

        public bool? IsConnected
        {
            get => isConnected;
            set => Set(nameof(IsConnected), ref isConnected, value);
        }

        void CameraFinder_CameraFound(object sender, IOnvifCamera e)
        {
            dispatcher.Invoke(() =>
            {
                tempCameras.Add(e);
                lock (Sync)
                {
                    // Matching by IP address means a camera reported again keeps its existing view
                    // model.
                    if (Cameras.FirstOrDefault(c => c.Camera.IPAddress == e.IPAddress) == null)
                    {
                        Cameras.Add(new OnvifCameraControlVM(e, rtspGrabber));
                    }
                }
            });
        }

        void CameraFinder_SearchComplete(object sender, EventArgs e)
        {
            dispatcher.Invoke(FindLostItems);
        }

        void FindLostItems()
        {
            //Loop backwards to avoid index errors when descending in loop.
            for (int i = Cameras.Count - 1; i >= 0; i--)
            {
                // Example: with Cameras A, B, C and only A and C found this round, i=2 keeps C,
                // i=1 removes B and i=0 keeps A.
                if (tempCameras.FirstOrDefault(c => c.IPAddress == Cameras[i].Camera.IPAddress) == null)
                {
                    lock (Sync)
                    {
                        // Removes the first listed camera with this address; since additions skip
                        // repeated addresses, that is Cameras[i] itself.
                        Cameras.Remove(Cameras.FirstOrDefault(c => c.Camera.IPAddress == Cameras[i].Camera.IPAddress));
                    }
                }
            }
            // Each round starts empty, so a camera has to be found again in every search to stay
            // listed.
            tempCameras.Clear();
        }
    }
}
