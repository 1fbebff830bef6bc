/*
 * Code-behind for a user control that loads its XAML layout and adds one bool dependency property,
 * registered without metadata, so it starts as false.
 */
using QRCoder;
using DravaFen.API;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public partial class PanAndTilt : UserControl
    {
        /// <summary>
        /// Hides the pan and tilt readouts, leaving the buttons.
        /// </summary>
        public static readonly DependencyProperty ShowButtonsOnlyProperty = DependencyProperty.Register(nameof(ShowButtonsOnly), typeof(bool), typeof(PanAndTilt));
        /// <summary>
        /// The wrapper only forwards to GetValue and SetValue; WPF bindings and styles go straight
        /// to the dependency property and skip it.
        /// </summary>
        public bool ShowButtonsOnly { get => (bool)GetValue(ShowButtonsOnlyProperty); set => SetValue(ShowButtonsOnlyProperty, value); }

        public PanAndTilt()
        {
            InitializeComponent();
        }
    }
}
