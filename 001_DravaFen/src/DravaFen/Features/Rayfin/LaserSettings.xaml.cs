using System.Windows.Controls;

namespace DravaFen.Features.Rayfin;

///
/// Interaction logic for LaserSettings.xaml
///
public partial class LaserSettings : UserControl
{
    /// <summary>
    /// The constructor sets nothing, so the control starts in the default UserControl state.
    /// </summary>
    public LaserSettings()
    {
    }
}
