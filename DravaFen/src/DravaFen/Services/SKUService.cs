using System;
using System.Windows.Media;

namespace DravaFen.Services
{
    /// <summary>
    /// Edition switches are fixed at compile time, so a change to any of them needs a rebuild for
    /// each edition.
    /// </summary>
    public static class SKUService
    {
        /// <summary>
        /// The video output is hidden in this edition.
        /// </summary>
        public static bool ShowVideoOutput => false; //false for SoldeNia DVR, true for Black Box
        public static bool ShowGallery => true;
        public static bool ShowBlackboxButton => false; //true for Black Box, false for SoldeNia DVR
        public static bool IsCameraSyncEnabled => true; //Enables or disables Camera Sync for Black Box
        public static Color AccentLightColor { get; } = (Color)ColorConverter.ConvertFromString("#fce9ce");
        public static bool ShowInspection => true;
        public static bool ShowAudioChat => true;
        public static bool ShowNamedData => false;
        public static bool UseProfiles => false; //Only used in Edge 
        public static bool WebConfigureInput => false; //Only used in Edge
        public static bool ShowLocalMediaCapture => true;
        /// <summary>
        /// Name of the storage container for this edition.
        /// </summary>
        public static string Container => "subcdvro-gallevel";
        public static Color AccentColor { get; } = (Color)ColorConverter.ConvertFromString("#f9811f");
        /// <summary>
        /// The product code is checked only where UseCodeMeter is true.
        /// </summary>
        public static uint CodemeterProductCode => 2;
        public static bool ShowSignIn => false;
        /// <summary>
        /// Grid shows several inputs at once, and Single shows one input.
        /// </summary>
        public static string Layout => "Grid"; //Grid for SoldeNia DVR and Black Box, Single for Edge
        public static bool ShowRTSPOutput => false; //Only shown on Edge
        public static bool ShowPresets => false;
        public static bool ShowRayfin => true;
        public static bool IsRayfinInternalStorageEnabled => false;
        public static bool ShowDataLog => true;
        public static string ManualFilename => "DVRGallevel Manual.pdf";
        /// <summary>
        /// Activation is skipped in this edition.
        /// </summary>
        public static bool SkipActivation => true;
        public static bool ShowScreenCapture => true;
        public static bool ShowOverlay => true;
        public static bool IsAudioEnabled => false;
        public static bool IsTimecodeEnabled => false;
        public static bool ShowDataInput => true;
        public static bool UseCodeMeter => true; //Edge doesn't use CodeMeter...
        /// <summary>
        /// Together with ShowRayfin, this edition shows only Rayfin features.
        /// </summary>
        public static bool ShowRayfinOnly => true;
        public static string ApplicationAbbrev => "DVR";
        public static bool ShowEyeball => false;
        public static bool ShowVideoSync => false;
        public static bool ShowDivePlan => false;
        public static bool ShowEventing => false;
        public static string ApplicationTitle => "SoldeNia DVR GALLEVEL";
        public static bool UseLocalAPI => false; //Edge uses a local api to sync camera settings across computers
        public static bool ShowBlackbox => false;
        public static bool ShowAdminSettings => false; //Sets admin settings Read-only for the Black Box
        public static bool ShowMonitorOutput => true;
        /// <summary>
        /// Upper limit on how many inputs can be configured, here 9.
        /// </summary>
        public static int NumberOfInputs => 9; //Sets the max number of available inputs
        public static bool ShowNetworkFactor => false;
        public static bool SingleChannelInspectionMode => false;
        public static bool ShowDataOutput => false; //Not shown on Edge
        /// <summary>
        /// Turns the Rayfin data input from the rovdata file on or off.
        /// </summary>
        public static bool IsRDIEnabled => true; //Rayfin Data Input. Enable or disable the Rayfin rovdata file
        public static bool ShowStreaming => false;
    }
}
