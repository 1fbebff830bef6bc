using System.Windows.Controls;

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
    }
}
