using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

///
/// Interaction logic for LaserSettings.xaml
///
public partial class LaserSettings : UserControl
{
    public LaserSettings()
    {
        InitializeComponent();
    }
}
