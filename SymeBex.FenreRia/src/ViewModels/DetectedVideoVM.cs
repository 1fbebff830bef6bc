/*
 * Presents one detected capture device, with its line input and format, to a UI, together with a
 * preview over the same FenreRiaSource. CameraInput joins the device name and the friendly format,
 * and is raised again whenever either of them changes. StartPreviewAsync configures and starts the
 * source, then the preview; StopPreviewAsync stops both.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using SymeBex.Interfaces;
using SymeBex.FenreRia.Extensions;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Models;

namespace SymeBex.FenreRia.ViewModels
{
    public class DetectedVideoVM : ObservableObject, ICamera
    {
        readonly FenreRiaSource live;
        BitmapSource bitmap;
        string format;
        string input;
        string videoDevice;

        public DetectedVideoVM(string device, string input, string format, FenreRiaSource live,
            IDispatcher dispatcher, SoldeNiaPreview mPreview)
        {
            VideoDevice = device;
            Input = input;
            Format = format;
            this.live = live;

            // The preview gets a one-element array holding this source, at index 0.
            PreviewVM = new PreviewVM(mPreview, new[] { live }, dispatcher, 0);
        }

        public string CameraInput => VideoDevice + " " + Format.ToFriendlyFormat();

        public string Format
        {
            get => format;
            set
            {
                if (Set(nameof(Format), ref format, value))
                {
                    // CameraInput is computed from Format, so bindings to it must be told it
                    // changed too.
                    RaisePropertyChanged(nameof(CameraInput));
                }
            }
        }

        public BitmapSource Frame
        {
            get => bitmap;
            set => Set(nameof(Frame), ref bitmap, value);
        }

        public string Input
        {
            get => input;
            private set => Set(nameof(Input), ref input, value);
        }

        public PreviewVM PreviewVM { get; private set; }

        public string VideoDevice
        {
            get => videoDevice;
            set
            {
                if (Set(nameof(VideoDevice), ref videoDevice, value))
                {
                    RaisePropertyChanged(nameof(CameraInput));
                }
            }
        }

        public async Task StartPreviewAsync()
        {
            // The device is chosen before the source starts, while the line input and format are
            // applied after StartAsync returns.
            live.SetDevice("Video", VideoDevice);
            await live.StartAsync().ConfigureAwait(false);
            live.DeviceSet("video::line-in", Input, string.Empty);
            live.SetFormat(Format);

            // The preview starts last, once the source is running with its input and format.
            if (PreviewVM != null)
            {
                await PreviewVM.StartAsync().ConfigureAwait(false);
            }
        }

        public async Task StopPreviewAsync()
        {
            // The source is stopped before the preview; unlike start, PreviewVM is not checked for
            // null here.
            await live.StopAsync().ConfigureAwait(false);
            await PreviewVM.StopAsync().ConfigureAwait(false);
        }
    }
}
