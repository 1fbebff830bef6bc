using System.Windows.Controls;

namespace DravaFen.Controls;

/// <summary>
/// Interaction logic for BottomBar.xaml
/// </summary>
public partial class BottomBar : UserControl
{
    public BottomBar()
    {
        InitializeComponent();
    }
}
