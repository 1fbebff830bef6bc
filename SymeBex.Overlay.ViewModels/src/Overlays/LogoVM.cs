/*
 * Holds an image overlay: a file path, its scaled size, a position and a transparency. Choosing a
 * file through OpenFileCmd or setting LogoPath resets the overlay and loads the image to learn its
 * native size. Scale then turns that size into the overlay width and height. ToString emits the
 * img element with these values.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security;
using GalaSoft.MvvmLight.CommandWpf;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class LogoVM : BaseOverlayVM
    {
        /// <summary>
        /// Native pixel size of the loaded image. Both stay 0 until an image loads, so any Scale
        /// set before that gives a size of 0.
        /// </summary>
        private int height = 0, width = 0;

        private string logoName;

        private string logoPath = string.Empty;

        private RelayCommand openFileCmd;

        private int overlayHeight = 0;

        private int overlayWidth = 0;

        private int scale = 100;

        public LogoVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            Components.Add(Position = new PositionVM(SettingsID, settings, dispatcher));
            Components.Add(Transparency = new TransparencyVM(SettingsID, settings, dispatcher));
        }

        public string LogoName
        {
            get => logoName;
            set
            {
                Set(ref logoName, value);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Logo)]
        public string LogoPath
        {
            get => logoPath;
            set
            {
                // Reset runs before AddLogo, so a new path starts from the default position,
                // transparency and 100% scale.
                Set(ref logoPath, value);
                Reset();
                AddLogo(value);
            }
        }

        public RelayCommand OpenFileCmd
        {
            get => openFileCmd ?? (openFileCmd = new RelayCommand(() =>
            {
                System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
                dlg.Filter = "Image files (*.png;*.jpeg;*.jpg;*.bmp;*.gif)|*.png;*.jpeg;*.jpg;*.bmp;*.gif";

                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LogoPath = dlg.FileName;
                }
            }));
        }

        [OverlayPropertyType(OverlayPropertyTypes.Height)]
        public int OverlayHeight
        {
            get => overlayHeight;
            set
            {
                Set(ref overlayHeight, value);
            }
        }

        [OverlayPropertyType(OverlayPropertyTypes.Width)]
        public int OverlayWidth
        {
            get => overlayWidth;
            set
            {
                Set(ref overlayWidth, value);
            }
        }

        public PositionVM Position { get; }

        [Savable]
        public int Scale
        {
            get => scale;
            set
            {
                if (Set(ref scale, value))
                {
                    // Scale is a percentage of the native size: at 50, a 640 by 480 image becomes
                    // 320 by 240. Math.Round takes halves to the nearest even number, so 2.5
                    // becomes 2.
                    var percent = Convert.ToDouble(value) / 100;
                    OverlayWidth = (int)Math.Round(percent * width);
                    OverlayHeight = (int)Math.Round(percent * height);
                }
            }
        }

        public TransparencyVM Transparency { get; }

        public bool AddLogo(string path)
        {
            // A null path passes this check, but File.Exists returns false for null, so null also
            // returns false.
            if (path == string.Empty)
            {
                return false;
            }

            if (File.Exists(path))
            {
                // Scale is set back to 100 before loading, so the sizes set below match the native
                // size at 100%.
                Scale = 100;
                // If the file cannot be read as an image the old size and name are kept and false
                // is returned, as for a missing file.
                try
                {
                    // The using block disposes the bitmap as soon as its size has been read.
                    using (var image = new Bitmap(path))
                    {
                        width = image.Width;
                        OverlayWidth = width;
                        height = image.Height;
                        OverlayHeight = height;
                    }
                }
                catch { return false; }
                LogoName = new FileInfo(path).Name;
                return true;
            }

            return false;
        }

        public override object GetPropertyObject()
        {
            return new { LogoPath, OverlayHeight, OverlayWidth };
        }

        public override void Reset()
        {
            Position.Reset();
            Transparency.Reset();
            Scale = 100;
            base.Reset();
        }

        public override string ToString()
        {
            // SecurityElement.Escape replaces <, >, &, quotes and apostrophes in the path with XML
            // entities, so the path fits inside the quoted attribute.
            return $"<img show='yes' in='2' out='20' width='{overlayWidth}' height ='{overlayHeight}' scale='fit-ar' path='{SecurityElement.Escape(LogoPath)}'/>";
        }
    }
}
