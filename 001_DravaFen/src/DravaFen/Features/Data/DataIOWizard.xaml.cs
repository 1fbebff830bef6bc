using System.Collections.Concurrent;
using System.IO.Compression;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;


namespace DravaFen.Features.Data
{
	/// <summary>
	/// Interaction logic for DataIOWizard.xaml
	/// </summary>
	public partial class DataIOWizard : UserControl
	{
	}
}
