/*
 * Plays a stream address as a playlist input and, when IsDataEmbedded is set, reads QR codes from
 * its video frames and raises their text through DataReceived. StartAsync and StopAsync do their
 * work on worker threads and flip isStarted, which the decode loop checks on each pass, so a stop
 * ends decoding after the current pass. Each frame goes through a temporary PNG that is decoded
 * and then deleted.
 */
using GalaSoft.MvvmLight;

using MPLATFORMLib;

using SoldeNia.Standard.Enum;

using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;

using System;
using System.Buffers.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace DravaFen.Features.DataSync
{
    [Obfuscation(Exclude = true)]
    public class EmbeddedDataInput : MPlaylistClass, ISenderReceiver<CommunicationData>, IDataStreamInput, IPreviewInput
    {
        private static readonly System.Drawing.Size QRSize = new(64, 64);

        private readonly IStreamInput input;

        /// <summary>
        /// The address StartAsync hands to FileNameSet before playing.
        /// </summary>
        private string? address;
        /// <summary>
        /// Milliseconds awaited between decode passes.
        /// </summary>
        private int embeddedDataFrequency;
        private bool? isStarted;
        /// <summary>
        /// Created on the first decode pass and reused for every later frame.
        /// </summary>
        private QRCodeDecoderLibrary.QRDecoder? qrCodeDecoder;

        public TransmissionTypes TransmissionType { get; }
        public bool IsDataEmbedded { get; set; }
        public int EmbeddedDataFrequency => embeddedDataFrequency;

        public void SetName(string name) => ObjectNameSet(name);

        public event EventHandler<bool?>? IsStartedChanged;

        public IMObject GetMObject() => this;

        public event EventHandler? Disconnected;
        public event EventHandler<string>? DataReceived;

        public bool? IsStarted => isStarted;

        public event EventHandler? Connected;

        public override string ToString() => "QR Embedded Stream Input";

        public Size GetResolution()
        {
            // Only the width and height of the input format are kept; the other out values are
            // discarded.
            FormatVideoGet(eMFormatType.eMFT_Input, out M_VID_PROPS props, out _, out _);
            return new Size(props.nWidth, props.nHeight);
        }

        /// <summary>
        /// Plays the address on a worker thread; the events are raised from that thread.
        /// </summary>
        public Task StartAsync()
        {
            return Task.Run(() =>
            {
                FileNameSet(address, string.Empty);
                FilePlayStart();
                // Set before DecodeAsync is called, because its loop runs only while isStarted is
                // true.
                isStarted = true;
                IsStartedChanged?.Invoke(this, isStarted);
                Connected?.Invoke(this, EventArgs.Empty);
                if (IsDataEmbedded)
                {
                    // Not awaited, so decoding goes on after StartAsync's task ends, until
                    // StopAsync clears isStarted.
                    _ = DecodeAsync();
                }
            });
        }

        public Task StopAsync()
        {
            return Task.Run(() =>
            {
                FilePlayStop(0);
                isStarted = false;
                IsStartedChanged?.Invoke(this, isStarted);
                Disconnected?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Sending does nothing and finishes at once; this input only receives.
        /// </summary>
        public Task SendAsync(CommunicationData data) => Task.CompletedTask;

        /// <summary>
        /// While the input plays, grabs a frame every EmbeddedDataFrequency milliseconds and raises
        /// DataReceived with the text of each QR code in it.
        /// </summary>
        private async Task DecodeAsync()
        {
            while (isStarted == true)
            {
                ObjectFrameGet(out MFrame frame, string.Empty);
                // A new GUID name on each pass keeps each frame's file separate.
                var file = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.png");
                frame.FrameVideoSaveToFile(file);
                // Released once saved, since decoding reads the file rather than the frame.
                frame.FrameRelease();
                qrCodeDecoder ??= new QRCodeDecoderLibrary.QRDecoder();
                using (var image = new Bitmap(file))
                {
                    // A null decoder result counts as no codes found.
                    foreach (var data in qrCodeDecoder.ImageDecoder(image) ?? Array.Empty<byte[]>())
                    {
                        DataReceived?.Invoke(this, QRCodeDecoderLibrary.QRDecoder.ByteArrayToStr(data));
                    }
                }
                // Deleted only after the using block, because the Bitmap keeps the file open until
                // it is disposed.
                File.Delete(file);

                await Task.Delay(embeddedDataFrequency);
            }
        }
    }
}
