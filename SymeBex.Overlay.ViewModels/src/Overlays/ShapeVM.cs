/*
 * Holds a filled shape overlay with a border, a size, a position and a transparency. A shape name
 * from ShapeTypes is saved as ShapeKey and mapped to the type code that ToString writes into the
 * graphics element. Changing the width or height recomputes the largest allowed border thickness.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SymeBex.Interfaces;
using SymeBex.Overlay.Attributes;
using SymeBex.Overlay.Enums;
using SymeBex.Settings;
using SymeBex.Settings.Interfaces;

namespace SymeBex.Overlay.ViewModels.Overlays
{
    public class ShapeVM : BaseOverlayVM
    {
        private int overlayBorderThickness = 0;
        private string color = "Black";
        private int maxOverlayBorderThickness = 50;
        private string overlayBorderColor = "White";
        private int overlayHeight = 100;
        private int overlayWidth = 100;
        private string shapeKey = "Rectangle";
        private string shapeType = "rect";

        /// <summary>
        /// Keys are display names and values are type codes. Lookups need exact keys, including the
        /// trailing space in the "Point Banner " key.
        /// </summary>
        public Dictionary<string, string> ShapeTypes { get; } = new Dictionary<string, string>() { { "Rectangle", "rect" }, { "Angle Banner", "block-1" }, { "Round Banner", "block-2" }, { "Left-Curve Banner", "block-3" }, { "Right-Curve Banner", "block-4" }, { "Point Banner ", "block-5" }, { "Plaque Banner", "block-6" }, { "Ellipse", "ellipse" }, { "Triangle", "triangle" }, { "Polygon", "polygon" }, { "Star", "star" } };

        public ShapeVM(string id, ISettingsService settings, IDispatcher dispatcher) : base(id, settings, dispatcher)
        {
            // Position and transparency share this overlay's SettingsID.
            Components.Add(Position = new PositionVM(SettingsID, settings, dispatcher));
            Components.Add(Transparency = new TransparencyVM(SettingsID, settings, dispatcher));
            Components.Add(this);
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.FillColor)]
        public string Color
        {
            get => color;
            set
            {
                Set(ref color, value);
            }
        }

        public int MaxBorderThickness
        {
            get => maxOverlayBorderThickness;
            set
            {
                // The assigned value is ignored. The limit is always half the smaller side, so 100
                // by 60 gives 30, and integer division drops any half.
                int calcValue = Math.Min(OverlayHeight, OverlayWidth) / 2;
                Set(ref maxOverlayBorderThickness, calcValue);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.BorderColor)]
        public string OverlayBorderColor
        {
            get => overlayBorderColor;
            set
            {
                Set(ref overlayBorderColor, value);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.BorderThickness)]
        public int OverlayBorderThickness
        {
            get => overlayBorderThickness;
            set
            {
                Set(ref overlayBorderThickness, value);
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Height)]
        public int OverlayHeight
        {
            get => overlayHeight;
            set
            {
                // The limit is recomputed only when the height actually changes.
                if(Set(ref overlayHeight, value))
                {
                    MaxBorderThickness = value;
                }
            }
        }

        [Savable]
        [OverlayPropertyType(OverlayPropertyTypes.Width)]
        public int OverlayWidth
        {
            get => overlayWidth;
            set
            {
                if(Set(ref overlayWidth, value))
                {
                    MaxBorderThickness = value;
                }
            }
        }

        public PositionVM Position { get; }

        /// <summary>
        /// The position of the key in the dictionary's key order, or -1 if it is not a key.
        /// </summary>
        public int ShapeIndex => ShapeTypes.Keys.ToList().IndexOf(ShapeKey);

        [Savable]
        public string ShapeKey
        {
            get => shapeKey;
            set
            {
                // The key is stored first. A name missing from ShapeTypes then makes the lookup
                // throw KeyNotFoundException, leaving ShapeType unchanged.
                Set(ref shapeKey, value);
                ShapeType = ShapeTypes[shapeKey];
            }
        }

        [OverlayPropertyType(OverlayPropertyTypes.Shape)]
        public string ShapeType
        {
            get => shapeType;
            set => Set(ref shapeType, value);
        }

        public TransparencyVM Transparency { get; }

        public override object GetPropertyObject()
        {
            // Color is not among the returned values.
            return new { ShapeKey, OverlayBorderColor, OverlayBorderThickness, OverlayHeight, OverlayWidth };
        }

        public override void Reset()
        {
            // "Rectangle" maps back to "rect" through the ShapeKey setter. Each size change here
            // updates MaxBorderThickness, giving 50 for the 100 by 100 default.
            ShapeKey = "Rectangle";
            OverlayBorderThickness = 0;
            OverlayBorderColor = "White";
            Color = "Black";
            OverlayWidth = 100;
            OverlayHeight = 100;
            Position.Reset();
            Transparency.Reset();
            base.Reset();
        }

        public override string ToString()
        {
            // Width, height and outline come from the fields; corner rounding is fixed at 0.0.
            return $"<graphics type='{ShapeType}' width ='{overlayWidth}' height='{overlayHeight}' outline='{overlayBorderThickness}' outline-color='{overlayBorderColor}' color='{Color}' round-corner='0.0' border-round-corner='0.0'/>";
        }
    }
}
