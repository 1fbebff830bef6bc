using System.Security;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    /// <summary>
    /// A line of text with its colours, font and position; the text overlays that fill it from
    /// elsewhere (date and time, recording timer, file name, data) build on it.
    /// </summary>
    public class TextVM : BaseOverlayVM
    {
        protected string textOverlay = "Text";
        private string anchor = "top-left";
        private string bgColor = "Transparent";
        private string font = "Arial";
        private int fontSize = 20;
        private string textColor = "White";

        public TextVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            Components.Add(Position = new PositionVM(SettingsID, settings, dispatcher));
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Anchor)]
        public string Anchor
        {
            get => anchor;
            set => Set(ref anchor, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.BGColor)]
        public string BGColor
        {
            get => bgColor;
            set => Set(ref bgColor, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Font)]
        public string Font
        {
            get => font;
            set => Set(ref font, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.FontSize)]
        public int FontSize
        {
            get => fontSize;
            set => Set(ref fontSize, value);
        }

        public PositionVM Position { get; }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.TextColor)]
        public string TextColor
        {
            get => textColor;
            set => Set(ref textColor, value);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Text)]
        public string TextOverlay
        {
            get => textOverlay;
            set => Set(ref textOverlay, value);
        }

        public override object GetPropertyObject()
        {
            return new { TextOverlay, TextColor, BGColor, Font, FontSize, Anchor };
        }

        /// <summary>
        /// Puts the look and the position back; the text stays.
        /// </summary>
        public override void Reset()
        {
            Anchor = "top-left";
            BGColor = "Transparent";
            Font = "Arial";
            FontSize = 20;
            TextColor = "White";
            base.Reset();
        }

        public override string ToString()
        {
            return $"<text show='yes' scale='text-scale' type='text' font='{font}' font-size='{fontSize}' color='{textColor}' bg-color='{bgColor}' word-break='no'>{SecurityElement.Escape(textOverlay)}</text>";
        }
    }
}
