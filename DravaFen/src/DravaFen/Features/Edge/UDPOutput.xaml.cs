using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;

namespace DravaFen.Features.Edge
{
	/// <summary>
	/// Interaction logic for UDPOutput.xaml
	/// </summary>
	public partial class UDPOutput : UserControl
	{
		public UDPOutput()
		{
			InitializeComponent();
		}
	}
}
