/*
 * Shows the name and/or folder of the file most recently written by an IFileWriter. The handler is
 * subscribed in the constructor and also called once there with the current file. The ShowFile and
 * ShowPath setters run it again when their value changes, so the text follows the latest path and
 * options.
 */
using System;
using System.IO;
using SymeBex.Communicators.Interfaces;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class FileNameVM : TextVM
    {
        private const string errorString = "Error: Invalid File Path";
        private const string fileNotSetString = "File Not Set";
        private IFileWriter fileWriter;
        private bool showPath = false;
        private bool showFile = true;

        public FileNameVM(string id, ISettingsService settings, IFileWriter fileWriter, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            this.fileWriter = fileWriter;
            fileWriter.LastWrittenFileChanged += FileWriter_LastWrittenFileChanged;
            FileWriter_LastWrittenFileChanged(this, fileWriter?.LastWrittenFile);
        }

        [Savable]
        public bool ShowFile
        {
            get => showFile;
            set { if(Set(ref showFile, value)) FileWriter_LastWrittenFileChanged(fileWriter, fileWriter.LastWrittenFile); }
        }

        [Savable]
        public bool ShowPath
        {
            get => showPath;
            set { if(Set(ref showPath, value))FileWriter_LastWrittenFileChanged(fileWriter, fileWriter.LastWrittenFile); }
        }

        [OverlayPropertyType(OverlayPropertyTypes.Text)]
        public string TextOverlay
        {
            get => textOverlay;
            set => Set(ref textOverlay, value);
        }


        public override void Close()
        {
            fileWriter.LastWrittenFileChanged -= FileWriter_LastWrittenFileChanged;
            base.Close();
        }

        private void FileWriter_LastWrittenFileChanged(object sender, string e)
        {
            // A null, empty or whitespace path shows "File Not Set" and stops here.
            if (string.IsNullOrWhiteSpace(e))
            {
                TextOverlay = fileNotSetString;
                return;
            }
            else if(!Uri.IsWellFormedUriString(e, UriKind.RelativeOrAbsolute))
            {
                TextOverlay = errorString;
            }
            string text = string.Empty;
            // For example, "C:\rec\clip.mp4" gives "C:\rec\" with only ShowPath and "clip.mp4"
            // with only ShowFile. With both it gives the full path again, and with neither an
            // empty string.
            if (ShowPath)
            {
                text += Path.GetDirectoryName(e);
                text += "\\";
            }
            if (ShowFile)
            {
                text += Path.GetFileName(e);
            }

            TextOverlay = text;
        }
    }
}
