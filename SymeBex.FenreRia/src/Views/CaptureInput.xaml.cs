/*
 * Code-behind for a capture input control that exposes three bindable dependency properties and
 * has no logic beyond loading its XAML. ShowAudio and ShowImageManipulation default to true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SymeBex.FenreRia.Views
{
    /// <summary>
    /// Interaction logic for CaptureInput.xaml
    /// </summary>
    public partial class CaptureInput : UserControl
    {
        public static readonly DependencyProperty ShowAudioProperty = DependencyProperty.Register(
            nameof(ShowAudio),
            typeof(bool),
            typeof(CaptureInput),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowImageManipulationProperty =
                    DependencyProperty.Register(nameof(ShowImageManipulation),
                    typeof(bool),
                typeof(CaptureInput),
                    new PropertyMetadata(true));

        /// <summary>
        /// Registered with empty metadata, so StartCommand reads null until a command is set or
        /// bound.
        /// </summary>
        public static readonly DependencyProperty StartCommandProperty =
            DependencyProperty.Register(
                nameof(StartCommand),
                typeof(ICommand),
                typeof(CaptureInput),
                new PropertyMetadata());

        public CaptureInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF bindings and XAML set these values through SetValue without calling the CLR
        /// wrappers, so any logic added to a wrapper would be skipped for them.
        /// </summary>
        public bool ShowAudio
        {
            get { return (bool)GetValue(ShowAudioProperty); }
            set { SetValue(ShowAudioProperty, value); }
        }

        public bool ShowImageManipulation
        {
            get { return (bool)GetValue(ShowImageManipulationProperty); }
            set { SetValue(ShowImageManipulationProperty, value); }
        }

        public ICommand StartCommand
        {
            get { return (ICommand)GetValue(StartCommandProperty); }
            set { SetValue(StartCommandProperty, value); }
        }
    }
}
