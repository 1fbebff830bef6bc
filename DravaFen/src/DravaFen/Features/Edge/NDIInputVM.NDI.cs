using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DravaFen.Features.Edge
{
    public partial class NDIInputVM
    {
        public NDIInputVM(MLiveClass input, SoldeNiaPreview preview)
        {
            this.input = input;
            this.preview = preview;
            Sources = new ObservableCollection<string>();
            StartCmd = new RelayCommand(StartInput);
            StopCmd = new RelayCommand(StopInput);
            RefreshCmd = new RelayCommand(Refresh);
        }

        /// <summary>
        /// Lists the video devices the live input offers as sources.
        /// </summary>
        private void Refresh()
        {
            Sources.Clear();
            input.DeviceGetCount(0, "video", out int count);
            for (int i = 0; i < count; i++)
            {
                input.DeviceGetByIndex(0, "video", i, out string name, out _);
                Sources.Add(name);
            }
        }

        /// <summary>
        /// Opens the selected source and shows it in the preview.
        /// </summary>
        private async Task StartAsync()
        {
            input.DeviceSet("video", SelectedSource, string.Empty);
            input.ObjectStart(null);
            await preview.StartAsync(input);
        }

        private async Task StopAsync()
        {
            await preview.StopAsync();
            input.ObjectClose();
        }
    }
}
