using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Controls
{
    public partial class SettingsPanel : UserControl
    {
        /// <summary>
        /// Registered under "Header", while the CLR property keeps its own value and does not go
        /// through it.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(string), typeof(SettingsPanel));

        public string Header { get; set; }
    }
}
