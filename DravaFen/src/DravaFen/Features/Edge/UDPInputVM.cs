/*
 * View model for a network stream input. The user sets Address and Parameters. StartCmd hands them
 * to the MFileClass object, starts playback and then starts the preview on that object. StopCmd
 * stops the preview and then closes the file object. Neither command has a CanExecute condition.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MPLATFORMLib;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.Services;

namespace DravaFen.Features.Edge
{
    public class UDPInputVM : ObservableObject
    {
        #region Fields

        private readonly MFileClass file;
        private readonly SoldeNiaPreview preview;
        private string address;
        private string parameters;
        private RelayCommand startCmd;
        private RelayCommand stopCmd;
        #endregion

        public UDPInputVM(MFileClass file, SoldeNiaPreview preview)
        {
            this.file = file;
            this.preview = preview;
            // The network stream is opened at Address with Parameters and shown in the preview.
            StartCmd = new RelayCommand(async () =>
            {
                file.FileNameSet(Address, Parameters);
                file.FilePlayStart();
                await preview.StartAsync(file);
            });
            // Stopping reverses the start order: the preview stops before ObjectClose releases the
            // object it reads from.
            StopCmd = new RelayCommand(async () =>
            {
                await preview.StopAsync();
                file.ObjectClose();
            });
        }

        public RelayCommand StartCmd { get; }

        /// <summary>
        /// Set raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public string Parameters { get => parameters; set => Set(nameof(Parameters), ref parameters, value); }

        public string Address { get => address; set => Set(nameof(Address), ref address, value); }

        public RelayCommand StopCmd { get; }
    }
}
