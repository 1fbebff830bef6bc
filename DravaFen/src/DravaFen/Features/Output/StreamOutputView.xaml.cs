/*
 * Builds the stream output view; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace DravaFen.Features.Output
{
    public partial class StreamOutputView : UserControl
    {
        public StreamOutputView()
        {
            InitializeComponent();
        }
    }
}
