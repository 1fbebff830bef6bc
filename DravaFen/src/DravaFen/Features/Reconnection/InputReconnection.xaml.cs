using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Reconnection
{
    /// <summary>
    /// Interaction logic for InputReconnection.xaml
    /// </summary>
    public partial class InputReconnection : UserControl
    {
        public InputReconnection()
        {
            InitializeComponent();
        }
    }
}
