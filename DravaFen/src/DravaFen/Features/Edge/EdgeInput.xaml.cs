using System.Windows.Controls;

namespace DravaFen.Features.Edge;
/// <summary>
/// Interaction logic for EdgeInput.xaml
/// </summary>
public partial class EdgeInput : UserControl
{
    public EdgeInput()
    {
        InitializeComponent();
    }
}
