/*
 * Holds proxy server and credential settings. ApplySettingsAsync copies them from another instance
 * and executes ApplyCmd, which installs a process-wide default proxy for WebRequest and HttpClient
 * and then asks the user to restart.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Core.Desktop.Messaging.Interfaces;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

namespace SymeBex.FenreRia.ViewModels
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ProxyVM : ObservableObject, ISetting, IId
    {
        private readonly IDialogService dialog;

        #region Commands
        private RelayCommand applyCmd;
        #endregion

        #region Constructors
        public ProxyVM(IDialogService dialog)
        {
            this.dialog = dialog;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Excluded from JSON, so only the data properties are serialized.
        /// </summary>
        [JsonIgnore]
        public RelayCommand ApplyCmd
        {
            get
            {
                // The command can run only when the password, URL and username are all non-empty.
                // The false argument is RelayCommand's keepTargetAlive flag.
                return applyCmd ?? (applyCmd = new RelayCommand(Apply, () => !string.IsNullOrEmpty(ProxyPassword) &&
                                                                                !string.IsNullOrEmpty(ProxyServerUrl) &&
                                                                                !string.IsNullOrEmpty(ProxyUsername), false));
            }
        }

        [PrimaryKey]
        public int Id { get; set; }

        private string proxyPassword;
        public string ProxyPassword
        {
            get => proxyPassword;
            set => Set(ref proxyPassword, value);
        }

        private string proxyServerUrl;
        public string ProxyServerUrl
        {
            get => proxyServerUrl;
            set => Set(ref proxyServerUrl, value);
        }

        private string proxyUsername;
        public string ProxyUsername
        {
            get => proxyUsername;
            set => Set(ref proxyUsername, value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The task is not awaited; it is already complete when ApplySettingsAsync returns.
        /// </summary>
        public void ApplySettings(ProxyVM clone)
        {
            if (clone is null)
                throw new ArgumentNullException(nameof(clone));
            ApplySettingsAsync(clone);
        }

        public Task ApplySettingsAsync(object clone)
        {
            // The argument must be a ProxyVM; any other type makes the cast throw.
            var proxyVM = (ProxyVM)clone;
            ProxyPassword = proxyVM.ProxyPassword;
            ProxyUsername = proxyVM.ProxyUsername;
            ProxyServerUrl = proxyVM.ProxyServerUrl;
            // The properties are copied first, so the command's condition and Apply see the new
            // values.
            ApplyCmd.Execute(null);
            return Task.CompletedTask;
        }

        private void Apply()
        {
            // An empty URL leaves the current defaults untouched and shows no dialog. Apply itself
            // checks only the URL.
            if (string.IsNullOrEmpty(proxyServerUrl))
                return;
            // The second WebProxy argument bypasses the proxy for local addresses. The change
            // affects only requests created after it, which is why the dialog asks for a restart.
            // HttpClient reads its own default, so it gets the same proxy.
            HttpClient.DefaultProxy = WebRequest.DefaultWebProxy = new WebProxy(ProxyServerUrl, true)
            {
                Credentials = new NetworkCredential(ProxyUsername, ProxyPassword)
            };
            AskForRestart();
        }

        /// <summary>
        /// Kept apart from Apply, so the proxy is set without loading the dialog's WPF types.
        /// </summary>
        private void AskForRestart()
        {
            dialog.ShowDialog("Proxy settings have been applied.  Please restart the application so that the settings can take effect.", "SoldeNia", MessageBoxButton.OK);
        }
        #endregion
    }
}
