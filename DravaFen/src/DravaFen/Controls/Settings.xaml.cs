using SoldeNia.Core.Desktop;
using System.Windows.Controls;

namespace DravaFen.Controls;

/// <summary>
/// Interaction logic for Settings.xaml
/// </summary>
public partial class Settings : UserControl
{
    public Settings()
    {
        InitializeComponent();
    }
}
