/*
 * Holds the settings for showing a chosen video from a list as picture-in-picture or split screen.
 * The two modes exclude each other: turning one on turns the other off and raises ShowProgress,
 * which UpdateCallback clears after the base callback runs. With aspect enforcement on, the
 * picture-in-picture height and width are kept equal through PiPSize, and the split size is set to
 * 50. Close turns both modes off. Reset restores the modes, videos, offsets, sizes and
 * orientation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class PiPSplitVM : BaseOverlayVM
    {
        private int height = 25;
        private string orientation;
        private bool pipEnabled = false;
        private bool pipEnforceAr = true;
        private string pipVideo;
        private bool showProgress = false;
        private bool splitEnforceAr = true;
        private bool splitscreenEnabled = false;
        private string splitscreenVideo;
        private int splitSize = 50;
        private ObservableCollection<string> videos = new ObservableCollection<string>();
        private int width = 25;
        private int xOffset = 0;
        private int yOffset = 0;

        public PiPSplitVM(string id, ISettingsService settings, List<string> videos, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            pipVideo = "Video1";
            splitscreenVideo = "Video1";

            // The list is copied. First throws if the list is empty, so at least one video name is
            // required, and both video choices start on it.
            Videos = new ObservableCollection<string>(videos);

            splitscreenVideo = pipVideo = Videos.First();
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.SplitOrientation)]
        public string Orientation
        {
            get
            {
                // Null means no orientation has been chosen yet, so the first entry, "Bottom", is
                // stored and returned.
                if (orientation == null)
                {
                    orientation = Orientations[0];
                }

                return orientation;
            }
            set => Set(ref orientation, value);
        }

        /// <summary>
        /// A new list is built on every read, so the four names cannot be changed through it.
        /// </summary>
        public List<string> Orientations => new List<string>()
        {
            "Bottom",
            "Right",
            "Top",
            "Left"
        };

        [OverlayPropertyType(OverlayPropertyTypes.PiPEnabled)]
        public bool PiPEnabled
        {
            get => pipEnabled;
            set
            {
                // Split screen is switched off before PiP is stored as on. Turning PiP off leaves
                // the other mode and ShowProgress as they are.
                if (value)
                {
                    SplitscreenEnabled = false;
                    ShowProgress = true;
                }

                Set(ref pipEnabled, value);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPAr)]
        public bool PiPEnforceAR
        {
            get => pipEnforceAr;
            set
            {
                Set(ref pipEnforceAr, value);
                if (value)
                {
                    // For example, height 30 and width 20 both become 20, the smaller side.
                    PiPSize = Math.Min(PiPHeight, PiPWidth);
                }
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPHeight)]
        public int PiPHeight
        {
            get => height;
            set => Set(ref height, value);
        }

        public int PiPSize
        {
            get => Math.Min(PiPHeight, PiPWidth);
            set
            {
                // Assignments are ignored unless the aspect ratio is enforced. Reads always give
                // the smaller of height and width.
                if (pipEnforceAr)
                {
                    PiPHeight = value;
                    PiPWidth = value;
                }
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPVideo)]
        public string PiPVideo
        {
            get => pipVideo;
            set => Set(ref pipVideo, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPWidth)]
        public int PiPWidth
        {
            get => width;
            set => Set(ref width, value);
        }

        public bool ShowProgress
        {
            get => showProgress;
            set => Set(ref showProgress, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.SplitAr)]
        public bool SplitEnforceAR
        {
            get => splitEnforceAr;
            set
            {
                Set(ref splitEnforceAr, value);
                // Turning enforcement off leaves SplitSize at whatever it was.
                if (value)
                {
                    SplitSize = 50;
                }
            }
        }

        [OverlayPropertyType(OverlayPropertyTypes.SplitEnabled)]
        public bool SplitscreenEnabled
        {
            get => splitscreenEnabled;
            set
            {
                if (value)
                {
                    PiPEnabled = false;
                    ShowProgress = true;
                }

                Set(ref splitscreenEnabled, value);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.SplitVideo)]
        public string SplitscreenVideo
        {
            get => splitscreenVideo;
            set => Set(ref splitscreenVideo, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.SplitSize)]
        public int SplitSize
        {
            get => splitSize;
            set => Set(ref splitSize, value);
        }

        public ObservableCollection<string> Videos { get; }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPxOffset)]
        public int XOffset
        {
            get => xOffset;
            set => Set(ref xOffset, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PiPyOffset)]
        public int YOffset
        {
            get => yOffset;
            set => Set(ref yOffset, value);
        }

        public override void UpdateCallback(SoldeNiaOverlayVM vm)
        {
            base.UpdateCallback(vm);
            // ShowProgress is cleared only after the base callback has run.
            ShowProgress = false;
        }

        public override void Close()
        {
            PiPEnabled = false;
            SplitscreenEnabled = false;
            base.Close();
        }

        public override void Reset()
        {
            try
            {
                // Each assignment goes through its setter. PiPSize only takes effect while
                // PiPEnforceAR is on, so height and width are also set directly to 25. Any
                // exception stops the remaining steps and is swallowed.
                PiPEnabled = false;
                // FirstOrDefault gives null if the list has been emptied.
                PiPVideo = Videos.FirstOrDefault();
                XOffset = 0;
                YOffset = 0;
                PiPSize = 25;
                PiPHeight = 25;
                PiPWidth = 25;
                SplitscreenEnabled = false;
                SplitscreenVideo = Videos.FirstOrDefault();
                Orientation = Orientations.FirstOrDefault();
                SplitSize = 50;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public override object GetPropertyObject()
        {
            // The video choices, orientation and ShowProgress are left out of the returned values.
            return new
            {
                PiPEnabled,
                SplitscreenEnabled,
                PiPEnforceAR,
                SplitEnforceAR,
                PiPHeight,
                PiPWidth,
                SplitSize,
                XOffset,
                YOffset
            };
        }

        public override string ToString()
        {
            // The string is fixed, with show='no', and does not depend on any of the settings
            // above.
            return "<text show='no' width='0.469%' height='3.148%' h-pos='5.000%' v-pos='5.000%' scale='text-scale' type='text' font='Arial' font-size='20' color='White' word-break='no'/>";
        }
    }
}
