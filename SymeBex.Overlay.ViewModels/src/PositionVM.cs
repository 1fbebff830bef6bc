using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// Where an overlay's item sits on the video, in pixels from the top left; a new item starts
    /// there at 0, 0.
    /// </summary>
    public class PositionVM : BaseOverlayVM
    {
        private int positionX = 0;
        private int positionY = 0;

        public PositionVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PositionX)]
        public int PositionX
        {
            get => positionX;
            set => Set(ref positionX, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.PositionY)]
        public int PositionY
        {
            get => positionY;
            set => Set(ref positionY, value);
        }

        public override object GetPropertyObject()
        {
            return new { PositionX, PositionY };
        }

        public override void Reset()
        {
            PositionX = 0;
            PositionY = 0;
        }
    }
}
