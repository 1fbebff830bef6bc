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

namespace DravaFen.Features.DataSync
{
    [Obfuscation(Exclude = true)]
    public class EmbeddedDataInput : MPlaylistClass, ISenderReceiver<CommunicationData>, IDataStreamInput, IPreviewInput
    {
        /// <summary>
        /// Every QR code is handled at a fixed size of 64 by 64 pixels.
        /// </summary>
        private static readonly System.Drawing.Size QRSize = new(64, 64);

        private readonly IStreamInput input;

        private string? address;
        /// <summary>
        /// How often data is embedded into the video as a QR code.
        /// </summary>
        private int embeddedDataFrequency;
        private bool? isStarted;
        /// <summary>
        /// The decoder is nullable because it is only created once it is needed.
        /// </summary>
        private QRCodeDecoderLibrary.QRDecoder? qRCodeDecoder;

        /// <summary>
        /// Fixed for the lifetime of the object, since it has no setter.
        /// </summary>
        public TransmissionTypes TransmissionType { get; }
        public bool IsDataEmbedded { get; set; }
        public int EmbeddedDataFrequency => embeddedDataFrequency;

        public void SetName(string name) => ObjectNameSet(name);

        /// <summary>
        /// Carries the new started state, where null means unknown.
        /// </summary>
        public event EventHandler<bool?>? IsStartedChanged;

        /// <summary>
        /// Returns this object itself, because the playlist is the MPlatform object.
        /// </summary>
        public IMObject GetMObject() => this;

        public event EventHandler? Disconnected;
        public event EventHandler<string>? DataReceived;

        public bool? IsStarted => isStarted;

        public event EventHandler? Connected;

        /// <summary>
        /// Display name of this source in lists of data inputs.
        /// </summary>
        public override string ToString() => "QR Embedded Stream Input";
    }
}
