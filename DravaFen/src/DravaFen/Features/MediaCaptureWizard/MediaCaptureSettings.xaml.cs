/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
    public partial class MediaCaptureSettings : UserControl
    {
        public MediaCaptureSettings()
        {
            InitializeComponent();
        }
    }
}
