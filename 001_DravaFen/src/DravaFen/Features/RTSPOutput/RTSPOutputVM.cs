using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.Settings;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Net.Sockets;

namespace DravaFen.Features.RTSPOutput
{
    /// <summary>
    /// View model for an RTSP restream output. Exposes its settings as read-only properties that
    /// raise no change notification of their own.
    /// </summary>
    public class RTSPOutputVM : ObservableObject
    {
        private readonly IEnumerable<IPreviewInput> inputs;

        private readonly VideoScalingService scaler;

        private readonly MWriterClass writer;

        private RelayCommand copyCmd;

        private int framerate;

        /// <summary>
        /// Three states: null while unknown or changing, then true or false once settled.
        /// </summary>
        private bool? isStarted;

        private Size resolution;

        private IPreviewInput scaledInput;

        private RelayCommand startCmd;

        private RelayCommand stopCmd;

        private string streamAddress;

        /// <summary>
        /// Kept apart from isStarted so a start the user asked for can be told from the writer's
        /// own state.
        /// </summary>
        private bool userStarted;

        private string encoder;

        /// <summary>
        /// Candidate encoder names to choose from; the chosen one is held in Encoder.
        /// </summary>
        public IEnumerable<string> Encoders { get; }

        public string StreamAddress => streamAddress;

        public int Framerate => framerate;

        public RelayCommand StopCmd { get; }

        public string Encoder => encoder;

        public RelayCommand StartCmd { get; }

        /// <summary>
        /// Local addresses to choose from; IPAddress holds the chosen one and can be set directly,
        /// without change notification.
        /// </summary>
        public List<IPAddress> IPAddresses { get; }

        public IPAddress IPAddress { get; set; }

        public Size Resolution => resolution;

        public int Id { get; }

        public RelayCommand CopyCmd { get; }

        public bool? IsStarted => isStarted;
    }
}
