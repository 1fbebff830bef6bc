/*
 * Code-behind for a WPF user control that exposes four command slots as dependency properties, so
 * a parent view can bind brightness up and down commands for the lamp and the strobe into it. The
 * static constructor registers every property before any instance exists, and the instance
 * constructor then loads the XAML.
 */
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
        public ICommand? LampBrightnessUpCmd { get => (ICommand)GetValue(LampBrightnessUpCmdProperty); set => SetValue(LampBrightnessUpCmdProperty, value); }
        public ICommand? StrobeBrightnessDownCmd { get => (ICommand)GetValue(StrobeBrightnessDownCmdProperty); set => SetValue(StrobeBrightnessDownCmdProperty, value); }
        public ICommand? StrobeBrightnessUpCmd { get => (ICommand)GetValue(StrobeBrightnessUpCmdProperty); set => SetValue(StrobeBrightnessUpCmdProperty, value); }
        public ICommand? LampBrightnessDownCmd { get => (ICommand)GetValue(LampBrightnessDownCmdProperty); set => SetValue(LampBrightnessDownCmdProperty, value); }

        /// <summary>
        /// Each Register call ties a property name to the owner type once; registering the same
        /// name on LEDSettings a second time would throw.
        /// </summary>
        static LEDSettings()
        {
            // No metadata is passed, so each command starts as null until a binding or setter
            // supplies one.
            LampBrightnessUpCmdProperty = DependencyProperty.Register(nameof(LampBrightnessUpCmd), typeof(ICommand), typeof(LEDSettings));
            StrobeBrightnessDownCmdProperty = DependencyProperty.Register(nameof(StrobeBrightnessDownCmd), typeof(ICommand), typeof(LEDSettings));
            StrobeBrightnessUpCmdProperty = DependencyProperty.Register(nameof(StrobeBrightnessUpCmd), typeof(ICommand), typeof(LEDSettings));
            LampBrightnessDownCmdProperty = DependencyProperty.Register(nameof(LampBrightnessDownCmd), typeof(ICommand), typeof(LEDSettings));
        }

        public LEDSettings()
        {
            InitializeComponent();
        }
    }
}
