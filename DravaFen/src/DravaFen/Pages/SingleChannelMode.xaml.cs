/*
 * Code-behind for a WPF page control that does nothing beyond loading its XAML markup.
 */
using System.Windows.Controls;

namespace DravaFen.Pages
{
	public partial class SingleChannelMode : UserControl
	{
		public SingleChannelMode()
		{
			InitializeComponent();
		}
	}
}
