using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.CommandWpf;
using SoldeNia.Core.Desktop.Settings;
using SymeBex.Interfaces;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// An overlay drawn as one char-gen item of a channel. Its settings are keyed by its ID in the
    /// channel's settings file, and the parts it is made of (position, opacity, an inner text) share
    /// that ID, so their changes reach the same item.
    /// </summary>
    public abstract class BaseOverlayVM : SavableObject, ILogData
    {
        private bool isExpanded = true;
        private RelayCommand<Directions> moveCmd;

        protected BaseOverlayVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(settings, id, dispatcher)
        {
            Components.Add(this);
        }

        public event EventHandler Closed;

        public event EventHandler<Directions> Moved;

        /// <summary>
        /// The overlay and its parts, each once: the channel sends their marked property changes to
        /// the char-gen item.
        /// </summary>
        public HashSet<BaseOverlayVM> Components { get; } = new HashSet<BaseOverlayVM>();

        public bool IsExpanded
        {
            get => isExpanded;
            set => Set(ref isExpanded, value);
        }

        /// <summary>
        /// Up brings the overlay to the front of the channel's overlays, Down sends it to the back.
        /// </summary>
        public RelayCommand<Directions> MoveCmd
        {
            get => moveCmd ?? (moveCmd = new RelayCommand<Directions>(d => Moved?.Invoke(this, d)));
        }

        /// <summary>
        /// The channel that draws the overlay.
        /// </summary>
        public string OwnerID { get; set; }

        /// <summary>
        /// Closes the parts, then tells the channel, which takes the overlay away.
        /// </summary>
        public virtual void Close()
        {
            foreach (var component in Components.Where(c => c != this))
                component.Close();
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The values logged for the overlay.
        /// </summary>
        public abstract object GetPropertyObject();

        /// <summary>
        /// The overlay's own values load first and its parts after, so a value the overlay sets
        /// while loading (a logo's path resets its position) gives way to the part's saved one.
        /// </summary>
        public override async Task LoadSettingsAsync()
        {
            await base.LoadSettingsAsync();
            foreach (var component in Components.Where(c => c != this))
                await component.LoadSettingsAsync();
        }

        public void Minimize()
        {
            IsExpanded = false;
        }

        /// <summary>
        /// The channel has just taken the overlay on: it opens as the current one.
        /// </summary>
        public virtual void OverlaySetup(SoldeNiaOverlayVM vm)
        {
            IsExpanded = true;
        }

        /// <summary>
        /// Drops the "type" of the overlay's entry in the settings file, so a later load does not
        /// build it again.
        /// </summary>
        public void Remove()
        {
            (settings as SubCXDoc)?.Update(ID, null, new Dictionary<string, string> { { "type", null } }, true);
        }

        /// <summary>
        /// Puts the parts back to their starting values.
        /// </summary>
        public virtual void Reset()
        {
            foreach (var component in Components.Where(c => c != this))
                component.Reset();
        }

        public override void SaveSettings()
        {
            base.SaveSettings();
            foreach (var component in Components.Where(c => c != this))
                component.SaveSettings();
        }

        /// <summary>
        /// Called by the channel once a changed value has reached the char-gen item.
        /// </summary>
        public virtual void UpdateCallback(SoldeNiaOverlayVM vm)
        {
        }
    }
}
