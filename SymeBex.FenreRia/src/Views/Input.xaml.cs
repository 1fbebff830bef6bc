/*
 * Code-behind for an input source selector. SelectedIndex picks one choice, and visibility
 * properties show or hide the Ethernet, file and HDSD options alongside ShowAudio. Two change
 * callbacks keep the selection off a hidden choice: collapsing Ethernet moves index 1 to 0, and
 * collapsing HDSD moves index 0 to 1.
 */
using SymeBex.SubCUI.Controls;
using System;
using System.Windows;

namespace SymeBex.FenreRia.Views
{
    /// <summary>
    /// Interaction logic for Input.xaml
    /// </summary>
    public partial class Input : UserControlBase
    {
        /// <summary>
        /// Defaults to 0; the two callbacks below move it only between 0 and 1.
        /// </summary>
        public static readonly DependencyProperty SelectedIndexProperty =
            DependencyProperty.Register(
                nameof(SelectedIndex),
                typeof(int),
            typeof(Input),
            new PropertyMetadata(0));

        public static readonly DependencyProperty ShowAudioProperty = DependencyProperty.Register(
                    nameof(ShowAudio),
                    typeof(bool),
                    typeof(Input),
                    new PropertyMetadata(true));

        /// <summary>
        /// The callback runs on every change to the value, including changes from bindings and
        /// styles, which never pass through the CLR setter.
        /// </summary>
        public static readonly DependencyProperty ShowEthernetProperty =
            DependencyProperty.Register(
                nameof(ShowEthernet),
                typeof(Visibility),
            typeof(Input),
            new PropertyMetadata(Visibility.Visible, EthernetVisibilityChanged));

        public static readonly DependencyProperty ShowFileProperty =
            DependencyProperty.Register(
                nameof(ShowFile),
                typeof(Visibility),
                typeof(Input),
                new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty ShowHDSDProperty =
                    DependencyProperty.Register(
                        nameof(ShowHDSD),
                        typeof(Visibility),
                        typeof(Input),
                        new PropertyMetadata(Visibility.Visible, HDSDVisibilityChanged));

        public Input()
        {
            InitializeComponent();
        }

        public int SelectedIndex
        {
            get { return (int)GetValue(SelectedIndexProperty); }
            set { SetValue(SelectedIndexProperty, value); }
        }

        public bool ShowAudio
        {
            get { return (bool)GetValue(ShowAudioProperty); }
            set { SetValue(ShowAudioProperty, value); }
        }

        public Visibility ShowEthernet
        {
            get { return (Visibility)GetValue(ShowEthernetProperty); }
            set
            {
                // The callback repeats this check for changes that bypass this setter, so both
                // must stay in step if the index rule changes.
                if (value == Visibility.Collapsed && SelectedIndex == 1)
                {
                    SelectedIndex = 0;
                }
                SetValue(ShowEthernetProperty, value);
            }
        }

        public Visibility ShowFile
        {
            get { return (Visibility)GetValue(ShowFileProperty); }
            set { SetValue(ShowFileProperty, value); }
        }

        public Visibility ShowHDSD
        {
            get { return (Visibility)GetValue(ShowHDSDProperty); }
            set { SetValue(ShowHDSDProperty, value); }
        }

        private static void EthernetVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Input input)
            {
                return;
            }

            // Only Collapsed counts; Hidden keeps the selection. Example: SelectedIndex 1 becomes
            // 0 when ShowEthernet is set to Collapsed.
            if ((Visibility)e.NewValue == Visibility.Collapsed && input.SelectedIndex == 1)
            {
                input.SelectedIndex = 0;
            }
        }

        private static void HDSDVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Input input)
            {
                return;
            }

            // Order matters when both collapse: collapsing Ethernet first moves 1 to 0, then
            // collapsing HDSD moves 0 to 1, leaving index 1 selected.
            if ((Visibility)e.NewValue == Visibility.Collapsed && input.SelectedIndex == 0)
            {
                input.SelectedIndex = 1;
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
        }
    }
}
