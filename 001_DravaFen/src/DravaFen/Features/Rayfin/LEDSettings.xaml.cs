using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DravaFen.Features.Rayfin
{
    public partial class LEDSettings : UserControl
    {
        /// <summary>
        /// Each command has its own dependency property, so XAML can bind it.
        /// </summary>
        public static readonly DependencyProperty LampBrightnessUpCmdProperty;
        public static readonly DependencyProperty LampBrightnessDownCmdProperty;
        public static readonly DependencyProperty StrobeBrightnessUpCmdProperty;
        public static readonly DependencyProperty StrobeBrightnessDownCmdProperty;

        /// <summary>
        /// A null command leaves its button with nothing to run.
        /// </summary>
        public ICommand? LampBrightnessUpCmd { get; set; }
        public ICommand? StrobeBrightnessDownCmd { get; set; }
        public ICommand? StrobeBrightnessUpCmd { get; set; }
        public ICommand? LampBrightnessDownCmd { get; set; }
    }
}
