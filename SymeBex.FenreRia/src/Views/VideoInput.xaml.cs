/*
 * Code-behind for a video input control that only loads its XAML and exposes five bindable
 * dependency properties. ShowAudio, ShowImageManipulation and ShowStopButton default to true. No
 * property has a change callback, so what each one does is left to the XAML that binds it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SymeBex.FenreRia.Views
{
    /// <summary>
    /// Interaction logic for VideoInput.xaml
    /// </summary>
    public partial class VideoInput : UserControl
    {
        /// <summary>
        /// Empty metadata gives a null default, so StartCommand and StopCommand read null until a
        /// command is set or bound.
        /// </summary>
        public static readonly DependencyProperty StartCommandProperty =
            DependencyProperty.Register(
                nameof(StartCommand),
                typeof(ICommand),
                typeof(VideoInput),
                new PropertyMetadata());

        public static readonly DependencyProperty ShowAudioProperty =
                    DependencyProperty.Register(
                        nameof(ShowAudio),
                        typeof(bool),
                        typeof(VideoInput),
                        new PropertyMetadata(true));

        public static readonly DependencyProperty ShowImageManipulationProperty =
                    DependencyProperty.Register(nameof(ShowImageManipulation),
                    typeof(bool),
                typeof(VideoInput),
                    new PropertyMetadata(true));

        public static readonly DependencyProperty ShowStopButtonProperty =
                    DependencyProperty.Register(
                        nameof(ShowStopButton),
                        typeof(bool),
                        typeof(VideoInput),
                        new PropertyMetadata(true));

        public static readonly DependencyProperty StopCommandProperty =
            DependencyProperty.Register(
                nameof(StopCommand),
                typeof(ICommand),
            typeof(VideoInput),
            new PropertyMetadata());

        public VideoInput()
        {
            InitializeComponent();
        }

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue. Bindings and XAML bypass them, so
        /// logic placed here would not run for those.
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

        public bool ShowStopButton
        {
            get { return (bool)GetValue(ShowStopButtonProperty); }
            set { SetValue(ShowStopButtonProperty, value); }
        }

        public ICommand StartCommand
        {
            get { return (ICommand)GetValue(StartCommandProperty); }
            set { SetValue(StartCommandProperty, value); }
        }

        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }
    }
}
