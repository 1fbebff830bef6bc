using System.Windows.Controls;

namespace DravaFen.Features.Edge
{
    /// <summary>
    /// Interaction logic for EdgeWebRTCInput.xaml
    /// </summary>
    public partial class EdgeWebRTCInput : UserControl
    {
        public EdgeWebRTCInput()
        {
            InitializeComponent();
        }

    }
}
