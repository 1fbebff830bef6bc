using MaterialDesignThemes.Wpf;
using SoldeNia.Inspector.WPF.ViewModels;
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

        /// <summary>
        /// A folder picked in the tree becomes the selection, and its subfolders are loaded.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is DivePlanVM vm)
                vm.SelectDirectoryCmd.Execute(e.NewValue);
        }
    }
}
