using QRCoder;
using DravaFen.API;
using DravaFen.Models;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Rayfin
{
    public partial class PanAndTilt : UserControl
    {
        /// <summary>
        /// Registered as a dependency property, but the CLR property below keeps its own value and
        /// does not go through it.
        /// </summary>
        public static readonly DependencyProperty ShowButtonsOnlyProperty = DependencyProperty.Register(nameof(ShowButtonsOnly), typeof(bool), typeof(PanAndTilt));
        public bool ShowButtonsOnly { get; set; }
    }
}
