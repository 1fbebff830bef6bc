/*
 * Code-behind for a WPF user control that does nothing beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace DravaFen.Features.AudioInput
{
	
    public partial class AudioInput : UserControl
    {
        public AudioInput()
        {
            InitializeComponent();
        }
	}
}
