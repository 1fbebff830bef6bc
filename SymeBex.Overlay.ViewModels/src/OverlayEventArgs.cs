using System;
using SymeBex.Overlay.Enums;

namespace SymeBex.Overlay.ViewModels
{
    /// <summary>
    /// A changed overlay value, as the text the char-gen item takes.
    /// </summary>
    public class OverlayEventArgs : EventArgs
    {
        public OverlayEventArgs(BaseOverlayVM overlay, OverlayPropertyTypes type, string value)
        {
            Overlay = overlay;
            Type = type;
            Value = value;
        }

        public BaseOverlayVM Overlay { get; }

        public OverlayPropertyTypes Type { get; }

        public string Value { get; }
    }
}
