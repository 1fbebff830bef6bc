using MaterialDesignThemes.Wpf;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace SoldeNia.Inspector.WPF.UI.Views
{
    /// <summary>
    /// Interaction logic for DivePlan.xaml
    /// </summary>
    public partial class DivePlan : UserControl
    {
        public DivePlan()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clears the text from the previous dialog and puts focus in the box, so a new folder name
        /// can be typed at once.
        /// </summary>
        private void DirectoryDialogHost_DialogOpened(object sender, DialogOpenedEventArgs eventArgs)
        {
            DirectoryTextBox.Clear();
            DirectoryTextBox.Focus();
        }
    }
}
