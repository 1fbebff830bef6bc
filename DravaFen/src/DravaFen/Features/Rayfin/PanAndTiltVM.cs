/*
 * Drives a camera's pan and tilt over REST: each button posts a move or a stop and copies the
 * returned state into Pan and Tilt, and a one-second timer reads the state between presses.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using DravaFen.Services;

using System.Collections.Generic;
using System.Threading.Tasks;
using DravaFen.Features.Rayfin.Models;

namespace DravaFen.Features.Rayfin
{
    public partial class PanAndTiltVM : ObservableObject
    {
        private int pan;
        private RelayCommand? panLeftCmd;
        private RelayCommand? panRightCmd;
        private RestHelper restHelper;
        private string selectedRotation;
        private RelayCommand? stopAllCmd;
        private int tilt;
        private RelayCommand? tiltDownCmd;
        private RelayCommand? tiltUpCmd;
        /// <summary>
        /// Without a SynchronizingObject its Elapsed handler runs on a thread-pool thread, so polls
        /// and their Set calls happen off the UI thread.
        /// </summary>
        private System.Timers.Timer? pollTimer;

        /// <summary>
        /// The returned task is dropped; GetState swallows its own exceptions, so a failed poll
        /// cannot surface from the timer.
        /// </summary>
        private void OnPollTimerElapsed(object sender, System.Timers.ElapsedEventArgs e) => GetState();

        public List<string> RotationDegrees { get; }
        public RelayCommand? PanRightCmd { get; }
        public RelayCommand? TiltUpCmd { get; }
        public RelayCommand? StopAllCmd { get; }
        public int Tilt => tilt;
        public RelayCommand? PanLeftCmd { get; }
        public string? SelectedRotation
        {
            get => selectedRotation;
            set => Set(nameof(SelectedRotation), ref selectedRotation, value);
        }
        public RelayCommand? TiltDownCmd { get; }
        public int Pan => pan;

        public PanAndTiltVM(RestHelper restHelper)
        {
            this.restHelper = restHelper;
            RotationDegrees = new List<string> { "1", "5", "10", "45", "90" };
            // The default step is the second entry, 5 degrees.
            selectedRotation = RotationDegrees[1];
            // Left and down send the negative of Step: with 10 selected, PanLeft posts pan -10,
            // tilt 0.
            PanLeftCmd = panLeftCmd = new RelayCommand(async () => await Move(-Step, 0));
            PanRightCmd = panRightCmd = new RelayCommand(async () => await Move(Step, 0));
            TiltUpCmd = tiltUpCmd = new RelayCommand(async () => await Move(0, Step));
            TiltDownCmd = tiltDownCmd = new RelayCommand(async () => await Move(0, -Step));
            StopAllCmd = stopAllCmd = new RelayCommand(async () => Apply(await this.restHelper.PostAsync<PanTiltState>("pantilt/stop")));
            // The interval is in milliseconds, so the state is read once a second.
            pollTimer = new System.Timers.Timer(1000);
            pollTimer.Elapsed += OnPollTimerElapsed;
            pollTimer.Start();
        }

        /// <summary>
        /// Degrees of one pan or tilt step, from SelectedRotation.
        /// </summary>
        int Step => int.Parse(SelectedRotation);

        async Task Move(int panBy, int tiltBy)
        {
            // The camera's reply, not the amounts sent, becomes the new Pan and Tilt.
            Apply(await restHelper.PostAsync<PanTiltState>("pantilt/move", new { pan = panBy, tilt = tiltBy }));
        }

        /// <summary>
        /// Reads Pan and Tilt from the camera; a camera out of reach leaves them as they are until the
        /// next poll.
        /// </summary>
        public async Task GetState()
        {
            try
            {
                Apply(await restHelper.GetAsync<PanTiltState>("pantilt"));
            }
            catch (System.Exception)
            {
            }
        }

        void Apply(PanTiltState state)
        {
            // Set raises PropertyChanged only for a value that changed, so a poll with no movement
            // notifies nothing.
            Set(nameof(Pan), ref pan, state.Pan);
            Set(nameof(Tilt), ref tilt, state.Tilt);
        }
    }
}
