using SoldeNia.Core.Desktop;
using System.Windows.Controls;

namespace DravaFen.Features.Edge;

/// <summary>
/// Interaction logic for EdgeWebRTCOutput.xaml
/// </summary>
public partial class EdgeWebRTCOutput : UserControl
{
    public EdgeWebRTCOutput()
    {
        InitializeComponent();
    }
}
