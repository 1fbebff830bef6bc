using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.NETSDK;
using SoldeNia.Standard.Interfaces;
using DravaFen.API.Interfaces;
using DravaFen.Features.Inspector;
using SymeBex.Attributes;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Utility;
using SymeBex.FenreRia.ViewModels;
using SymeBex.SoldeNiaStudio.Services;
using SymeBex.SubCUI.Helpers;
using SymeBex.SubCUI.Models;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace DravaFen.Services
{
    /// <summary>
    /// Public names must stay as they are because settings are bound by name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]  // Exclude this class from obfuscation
    public class FrameGrabService : ObservableObject, ISetting, IId, IInspectionFramegrabService, IPictureTaker
    {
        private readonly IDispatcher dispatcher;
        private readonly PreviewVM preview;
        private string filename;
        private DirectoryInfo path;
        private RelayCommand selectDirectoryCmd;
        private RelayCommand takeFramegrabCmd;

        public event EventHandler FrameGrabTaken;

        public string Filename => filename;

        /// <summary>
        /// Commands are not saved to the settings JSON.
        /// </summary>
        [JsonIgnore]
        public RelayCommand TakeFrameGrabCmd { get; }
        [JsonIgnore]
        public RelayCommand SelectDirectoryCmd { get; }

        public string GetFileExtension()
        {
            // Frame grabs are always saved as PNG.
            return ".png";
        }


        public DirectoryInfo Directory => path;

        /// <summary>
        /// Identifies this settings record in storage.
        /// </summary>
        [PrimaryKey]
        public int Id { get; set; }
    }
}
