/*
 * Holds a saved alpha value for an overlay and restores it on Reset.
 */
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels
{
    public class TransparencyVM : BaseOverlayVM
    {
        private readonly int dAlpha = 0;

        public TransparencyVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            // Field initializers run before the base constructor, so alpha is 100 here unless that
            // constructor changed it. Reset returns to this captured value.
            dAlpha = alpha;
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Transparency)]
        public int Alpha
        {
            get => alpha;
            set => Set(ref alpha, value);
        }

        public override object GetPropertyObject()
        {
            return new { Alpha };
        }

        public override void Reset()
        {
            Alpha = dAlpha;
        }

        private int alpha = 100;
    }
}
