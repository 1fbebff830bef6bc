using DravaFen.API.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Views
{
    /// <summary>
    /// Interaction logic for DVROSettings.xaml
    /// </summary>
    public partial class DVROSettings : UserControl
    {
        public DVROSettings()
        {
            InitializeComponent();
        }

    }
}
