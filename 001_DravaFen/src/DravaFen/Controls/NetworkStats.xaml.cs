using System.Windows;
using System.Windows.Controls;
using DravaFen.DataAccessLayer.Enums;
using DravaFen.Features.Network;
using DravaFen.ViewModels;

namespace DravaFen.Controls {
	public partial class NetworkStats : UserControl {
		/// <summary>
		/// Static dependency-property identifier; the Server property below is a plain
		/// auto-property.
		/// </summary>
		public static readonly DependencyProperty ServerProperty;

		public string Server { get; set; }
	}
}
