using GalaSoft.MvvmLight;
using SoldeNia.Standard.Interfaces;
using SymeBex.Attributes;
using SymeBex.FenreRia.ViewModels;
using System.Reflection;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Services
{
    [Obfuscation(Exclude = true)]
    public class PopoutService : ObservableObject, ISetting, IId
    {
        private readonly PreviewVM previewVm;
        private bool isPopoutEnabled;
        private string screenName = string.Empty;

        /// <summary>
        /// Used when deserializing saved settings; this instance has no preview and so must not
        /// receive full screen changes.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public PopoutService(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Used by the container; ties the saved popout state to the preview's full screen state.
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

        public async Task ApplySettingsAsync(object clone)
        {
            var setting = (PopoutService)clone;

            IsPopoutEnabled = setting.IsPopoutEnabled;

            // Full screen is only requested when enabled; a disabled setting leaves the preview as
            // it is.
            if (setting.IsPopoutEnabled)
                this.previewVm.FullScreen(setting.ScreenName);
        }

        private void PreviewVm_IsFullScreenChanged(object sender, bool e)
        {
            // A stopped preview always clears the popout state so no screen is remembered for it.
            if (this.previewVm.IsStarted)
            {
                IsPopoutEnabled = e;
                ScreenName = this.previewVm.GetFullScreenDispalyName();
            }
            else
            {
                IsPopoutEnabled = false;
                ScreenName = string.Empty;
            }
        }
    }
}
