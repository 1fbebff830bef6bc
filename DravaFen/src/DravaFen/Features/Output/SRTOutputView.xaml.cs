using SoldeNia.Core;
using System.Windows.Controls;

namespace DravaFen.Features.Output
{
    /// <summary>
    /// Interaction logic for SRTOutputView.xaml
    /// </summary>
    public partial class SRTOutputView : UserControl
    {
        public SRTOutputView()
        {
            InitializeComponent();
        }
    }
}
