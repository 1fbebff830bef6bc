using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using DravaFen.Services;

using System.Collections.Generic;

namespace DravaFen.Features.Rayfin
{
    public partial class PanAndTiltVM : ObservableObject
    {
        private int pan;
        private RelayCommand? panLeftCmd;
        private RelayCommand? panRightCmd;
        private RestHelper restHelper;
        private string rotationSelected;
        private RelayCommand? stopAllCmd;
        private int tilt;
        private RelayCommand? tiltDownCmd;
        private RelayCommand? tiltUpCmd;
        /// <summary>
        /// A timer that calls GetState each time it elapses, so Pan and Tilt follow the device
        /// state.
        /// </summary>
        private System.Timers.Timer? pollTimer;

        /// <summary>
        /// The timer raises this on a thread-pool thread, not the UI thread.
        /// </summary>
        private void OnPollTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) => GetState();

        /// <summary>
        /// These are the choices offered for SelectedRotation.
        /// </summary>
        public List<string> RotationDegrees { get; }
        public RelayCommand? PanRightCmd { get; }
        public RelayCommand? TiltUpCmd { get; }
        public RelayCommand? StopAllCmd { get; }
        public int Tilt => tilt;
        public RelayCommand? PanLeftCmd { get; }
        public string? SelectedRotation => rotationSelected;
        public RelayCommand? TiltDownCmd { get; }
        public int Pan => pan;
    }
}
