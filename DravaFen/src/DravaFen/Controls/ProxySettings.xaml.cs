using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    /// <summary>
    /// Interaction logic for ProxySettings.xaml
    /// </summary>
    public partial class ProxySettings : UserControl
    {
        public ProxySettings()
        {
            InitializeComponent();
        }
    }
}
