/*
 * Exposes a Server string as a WPF dependency property so XAML can bind it.
 */
using System.Windows;
using System.Windows.Controls;
using DravaFen.ViewModels;

namespace DravaFen.Controls {
	public partial class NetworkStats : UserControl {
		public NetworkStats()
		{
			InitializeComponent();
		}

		/// <summary>
		/// No metadata is given, so the default is null.
		/// </summary>
		public static readonly DependencyProperty ServerProperty = DependencyProperty.Register(nameof(Server), typeof(string), typeof(NetworkStats));

		public string Server
		{
			get { return (string)GetValue(ServerProperty); }
			set { SetValue(ServerProperty, value); }
		}
	}
}
