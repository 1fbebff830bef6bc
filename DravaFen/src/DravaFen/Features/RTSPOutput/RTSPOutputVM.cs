/*
 * View model that streams one running preview input out over RTSP. The constructor collects the
 * host's IPv4 addresses and the writer's video codec names, preselects the first of each, and
 * wires the Start, Stop and Copy commands. StartAsync scales the first started input, starts the
 * scaled source, sets the codec, builds the address from the chosen IP and Id, and starts the
 * writer on the scaled object. StopAsync undoes these steps and depends on the scaled source that
 * StartAsync stored.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.Settings;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace DravaFen.Features.RTSPOutput
{
    public class RTSPOutputVM : ObservableObject
    {
        private readonly IEnumerable<IPreviewInput> inputs;

        private readonly VideoScalingService scaler;

        private readonly MWriterClass writer;

        private RelayCommand copyCmd;

        private int framerate;

        private bool? isStarted;

        private Size resolution;

        private IPreviewInput scaledInput;

        private RelayCommand startCmd;

        private RelayCommand stopCmd;

        private string streamAddress;

        private bool userStarted;

        private string encoder;

        public RTSPOutputVM(int id, IEnumerable<IPreviewInput> inputs, VideoScalingService scaler, MWriterClass writer)
        {
            Id = id;
            this.inputs = inputs;
            this.scaler = scaler;
            this.writer = writer;
            // Only IPv4 addresses are kept; if the host has none, the list is empty and IPAddress
            // is null.
            IPAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList.Where(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToList();
            IPAddress = IPAddresses.FirstOrDefault();
            var encoders = new List<string>();
            // Codec names are read by index from the writer's "video::codec" configuration; a
            // count of zero leaves Encoders empty and Encoder null.
            writer.ConfigGetCount("video::codec", out int count);
            for (int i = 0; i < count; i++)
            {
                writer.ConfigGetByIndex("video::codec", i, out string name);
                encoders.Add(name);
            }
            Encoders = encoders;
            encoder = Encoders.FirstOrDefault();
            StartCmd = new RelayCommand(() => StartAsync(), () => IsStarted != true);
            StopCmd = new RelayCommand(() => StopAsync(), () => IsStarted == true);
            // Copy is enabled once a stream address exists, and the address is kept after Stop.
            CopyCmd = new RelayCommand(() => System.Windows.Clipboard.SetText(StreamAddress), () => StreamAddress != null);
        }

        /// <summary>
        /// Scales the running input to Resolution and Framerate and serves it at an RTSP address
        /// on the chosen local IP.
        /// </summary>
        private async Task StartAsync()
        {
            userStarted = true;
            // Null while starting keeps Stop disabled; Start stays enabled because its check only
            // excludes true.
            Set(nameof(IsStarted), ref isStarted, null);
            // First throws InvalidOperationException if no input reports IsStarted as true.
            scaledInput = scaler.GetScaledSource(inputs.First(i => i.IsStarted == true).GetMObject(), Resolution, Framerate);
            await scaledInput.StartAsync();
            writer.ConfigSet("video::codec", Encoder, out _);
            Set(nameof(StreamAddress), ref streamAddress, "rtsp://" + IPAddress + "/" + Id);
            writer.WriterNameSet(StreamAddress, "format='rtsp'");
            writer.ObjectStart(scaledInput.GetMObject());
            Set(nameof(IsStarted), ref isStarted, true);
        }

        private async Task StopAsync()
        {
            userStarted = false;
            // The writer is closed before the scaled source it reads from is stopped, which
            // reverses the start order.
            writer.ObjectClose();
            await scaledInput.StopAsync();
            Set(nameof(IsStarted), ref isStarted, false);
        }

        public IEnumerable<string> Encoders { get; }

        public string StreamAddress => streamAddress;

        public int Framerate => framerate;

        public RelayCommand StopCmd { get; }

        public string Encoder { get => encoder; set => Set(nameof(Encoder), ref encoder, value); }

        public RelayCommand StartCmd { get; }

        public List<IPAddress> IPAddresses { get; }

        public IPAddress IPAddress { get; set; }

        public Size Resolution => resolution;

        public int Id { get; }

        public RelayCommand CopyCmd { get; }

        public bool? IsStarted => isStarted;
    }
}
