using SoldeNia.Core.Desktop.Interfaces;
using SoldeNia.Core.Services.Interfaces;
using DravaFen.Features.DataSync.Models;
using DravaFen.Infrastructure;
using DravaFen.Services;
using SymeBex.BlackMagic;
using SymeBex.Communicators.DataTypes;
using SymeBex.Communicators.Interfaces;
using SymeBex.Resources.Languages;
using SymeBex.FenreRia.Factories;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;
using SymeBex.SubCUI.Factories;
using System;
using System.Linq;
using DravaFen.Services.Interfaces;
using PolyMedia.HDVureka.HDVSDI.Driver.Interface;
using MPLATFORMLib;
using SoldeNia.Standard.Enum;
using System.IO;
using QRCoder;
using EmbedIO.Actions;
using Timer = System.Timers.Timer;
using System.Timers;
using System.Reflection;
using SymeBex.FenreRia.Interfaces.Enums;
using DravaFen.Features.DataSync.Models.DataTypes;
using WPF.JoshSmith.Extensions;
using DravaFen.Features.DataSync.Events;
using System.Threading;

namespace DravaFen.Features.DataSync
{
    /// <summary>
    /// Public names must stay as they are because they are resolved by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]  // Exclude this class from obfuscation
    public class EmbeddedTimecodeInput : MPlaylistClass, ISenderReceiver<CommunicationData>, IDataStreamInput, IPreviewInput
    {
        private readonly IStreamInput input;
        private readonly System.Timers.Timer parseTimer;
        private string address;
        /// <summary>
        /// Read-only from outside. Only this class sets it.
        /// </summary>
        private int embeddedDataFrequency;
        /// <summary>
        /// Null before the first start or stop, true or false after that. IsStartedChanged passes
        /// the new value.
        /// </summary>
        private bool? isStarted;

        public event EventHandler<bool?> IsStartedChanged;
        public event EventHandler Disconnected;

        public int EmbeddedDataFrequency => embeddedDataFrequency;

        /// <summary>
        /// The playlist object itself is handed out as the media object, so callers work on this
        /// instance.
        /// </summary>
        public IMObject GetMObject()
        {
            return this;
        }

        public bool? IsStarted => isStarted;

        public TransmissionTypes TransmissionType { get; }

        public void SetName(string name)
        {
            ObjectNameSet(name);
        }

        /// <summary>
        /// Fixed text that is shown as this input's name.
        /// </summary>
        public override string ToString()
        {
            return "QR Embedded Stream Input";
        }

        public event EventHandler<DateTime> TimecodeGenerated;

        /// <summary>
        /// Chooses whether data is expected to be embedded in the video frames.
        /// </summary>
        public bool IsDataEmbedded { get; set; }

        public event EventHandler<string> DataReceived;
        public event EventHandler Connected;
    }
}
