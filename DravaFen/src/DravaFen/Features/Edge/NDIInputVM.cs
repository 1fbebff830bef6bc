/*
 * Offers start, stop and refresh commands and a list of sources for a live input, with
 * SelectedSource bound to the chosen entry in Sources.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

using MPLATFORMLib;

using SymeBex.FenreRia.Models;

using System.Collections.ObjectModel;

namespace DravaFen.Features.Edge
{
    public partial class NDIInputVM : ObservableObject
    {
        private readonly MLiveClass input;
        private readonly SoldeNiaPreview preview;

        private RelayCommand? refreshCmd;
        private string selectedSource;
        private RelayCommand? startCmd;
        private RelayCommand? stopCmd;

        public RelayCommand StartCmd { get; }

        private void StopInput() => StopAsync();

        public ObservableCollection<string> Sources { get; }
        public RelayCommand RefreshCmd { get; }

        private void StartInput() => StartAsync();

        /// <summary>
        /// Set raises PropertyChanged only when the new source name differs from the current one.
        /// </summary>
        public string? SelectedSource { get => selectedSource; set => Set(nameof(SelectedSource), ref selectedSource, value); }
        public RelayCommand StopCmd { get; }
    }
}
