using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Desktop.UI.ViewModels.Tasks;
using SoldeNia.Core.Services;
using SoldeNia.Core.Services.Interfaces;
using SoldeNia.Inspector.Features.Tally.Enums;
using SoldeNia.Inspector.WPF.Models;
using SoldeNia.Inspector.WPF.Services;
using SoldeNia.Inspector.WPF.UI.Views;
using SoldeNia.Inspector.WPF.UI.Base;
using DravaFen.API.Features.GPIO.Models;
using DravaFen.Features.Rayfin;
using DravaFen.Infrastructure;
using DravaFen.Models;
using DravaFen.ViewModels;
using DravaFen.Views;
using SymeBex.Communicators.DataTypes;
using SymeBex.DVR.Extensions;
using SymeBex.DVROverlay;
using SymeBex.DVROverlay.Customer.Interface;
using SymeBex.Interfaces;
using SymeBex.Overlay;
using SymeBex.Resources.Languages;
using SymeBex.FenreRia.Factories;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Views;
using SymeBex.SoldeNiaStudio;
using SymeBex.SubCUI.Factories;
using SymeBex.SubCUI.Services;
using SymeBex.SubCUI.Settings;
using SymeBex.SubCUI.Utility;
using SymeBex.SubCUI.Views;
using SymeBex.TcpProtocol;
using System.Collections;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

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


        /// <summary>
        /// Shared lock object for every instance of this service.
        /// </summary>
        private static readonly object Sync = new object();
    }
}
