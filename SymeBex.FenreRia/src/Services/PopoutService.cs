/*
 * Keeps the pop-out setting, meaning whether the preview is shown full screen and on which screen,
 * in step with a PreviewVM. Changes to the preview's full-screen state flow into IsPopoutEnabled
 * and ScreenName through the event handler. ApplySettingsAsync and PopOutCmd push a chosen screen
 * back to the preview. Id is the key the setting is stored under.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Newtonsoft.Json;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.FenreRia.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    [Obfuscation(Exclude = true)]
    public class PopoutService : ObservableObject, ISetting, IId
    {
        private readonly PreviewVM previewVm;
        private bool isPopoutEnabled;
        private RelayCommand popOutCmd;
        private string screenName = string.Empty;

        /// <summary>
        /// Used when deserializing; it leaves previewVm null, so such an instance only carries
        /// values, and the command and ApplySettingsAsync need the constructor with a PreviewVM.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public PopoutService(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Chosen by the container; it subscribes to the preview's full-screen changes so this
        /// setting mirrors them.
        /// </summary>
        [GalaSoft.MvvmLight.Ioc.PreferredConstructor]
        public PopoutService(int id, PreviewVM previewVm)
        {
            Id = id;
            this.previewVm = previewVm;
            this.previewVm.IsFullScreenChanged += this.PreviewVm_IsFullScreenChanged;
        }

        [PrimaryKey]
        public int Id { get; set; }

        public bool IsPopoutEnabled
        {
            get => isPopoutEnabled;
            set => Set(nameof(IsPopoutEnabled), ref isPopoutEnabled, value);
        }

        public string ScreenName
        {
            get => screenName;
            set => Set(nameof(ScreenName), ref screenName, value);
        }

        /// <summary>
        /// The screens the user can choose for ScreenName.
        /// </summary>
        [JsonIgnore]
        public IEnumerable<string> Screens => System.Windows.Forms.Screen.AllScreens.Select(s => s.DeviceName);

        /// <summary>
        /// Shows the preview full screen on the chosen screen.
        /// </summary>
        [JsonIgnore]
        public RelayCommand PopOutCmd => popOutCmd ??= new RelayCommand(() => this.previewVm.FullScreen(ScreenName));

        public async Task ApplySettingsAsync(object clone)
        {
            // Throws InvalidCastException unless the argument is a PopoutService. ScreenName is
            // not copied; the preview goes full screen on the argument's screen only when that
            // setting is enabled, and nothing here runs asynchronously.
            var setting = (PopoutService)clone;

            IsPopoutEnabled = setting.IsPopoutEnabled;

            if (setting.IsPopoutEnabled)
                this.previewVm.FullScreen(setting.ScreenName);
        }

        private void PreviewVm_IsFullScreenChanged(object sender, bool e)
        {
            // A full-screen change while the preview is stopped clears both values, whatever e
            // says.
            if (this.previewVm.IsStarted)
            {
                IsPopoutEnabled = e;
                ScreenName = this.previewVm.GetFullScreenDisplayName();
            }
            else
            {
                IsPopoutEnabled = false;
                ScreenName = string.Empty;
            }
        }
    }
}
