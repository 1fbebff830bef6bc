/*
 * Code-behind for a user control that loads its XAML and exposes a Header string as a dependency
 * property, so markup can set, style or bind it.
 */
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class SettingsPanel : UserControl
    {
        public SettingsPanel()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(SettingsPanel));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}
