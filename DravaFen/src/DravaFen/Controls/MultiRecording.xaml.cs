/*
 * Code-behind that only loads the control's XAML layout on construction.
 */
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class MultiRecording : UserControl
    {
        public MultiRecording()
        {
            InitializeComponent();
        }
    }
}
