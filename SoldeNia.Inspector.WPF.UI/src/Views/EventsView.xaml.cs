/*
 * Code-behind for the events view: each time its dialog opens, the event text box is emptied and
 * given focus so a new name can be typed at once.
 */
using MaterialDesignThemes.Wpf;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SoldeNia.Inspector.WPF.UI.Views
{
    /// <summary>
    /// Interaction logic for EventsView.xaml
    /// </summary>
    public partial class EventsView : UserControl
    {
        public EventsView()
        {
            InitializeComponent();
        }

        private void DialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
        {
            EventTextBox.Clear();
            EventTextBox.Focus();
        }
    }
}
