using System.Windows.Controls;
using System.Windows.Input;

namespace SymeBex.DVROverlay.Views
{
    /// <summary>
    /// Interaction logic for Output.xaml
    /// </summary>
    public partial class Output : UserControl
    {
        /// <summary>
        /// Loads the XAML, which wires the ScrollViewer's PreviewMouseWheel to
        /// HandlePreviewMouseWheel.
        /// </summary>
        public Output()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Scrolls the ScrollViewer by the wheel's turn itself, so that a scrolling parent does not
        /// take the wheel.
        /// </summary>
        private void HandlePreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer.ScrollToVerticalOffset(ScrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
    }
}
