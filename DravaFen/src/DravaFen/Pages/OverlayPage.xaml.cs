/*
 * A user control that exposes a PreviewVM dependency property, null by default, which hosting XAML
 * can set or bind. Its Remove click handler reads the clicked element's DataContext as a
 * BaseOverlayVM and calls Close on it. Each remove button must therefore sit where its DataContext
 * is an overlay view model; any other DataContext makes the cast throw InvalidCastException, and a
 * null DataContext makes the call throw.
 */
using System.Text.Json;
using System.Windows.Controls;
using System.Windows;
using MaterialDesignThemes.Wpf;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Communicators;
using SymeBex.Converters;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using SoldeNia.Standard.Helpers;
using SymeBex.Helpers;
using SymeBex.FenreRia.Services;
using System.IO.Pipes;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.Features.Output;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using SymeBex.Overlay.ViewModels;

namespace DravaFen.Pages
{
	/// <summary>
	/// Interaction logic for OverlayPage.xaml
	/// </summary>
	public partial class OverlayPage : UserControl
	{
		public OverlayPage()
		{
			InitializeComponent();
		}

		public static readonly DependencyProperty PreviewVMProperty = DependencyProperty.Register("PreviewVM", typeof(PreviewVM), typeof(OverlayPage), new PropertyMetadata(null));
		public PreviewVM PreviewVM
		{
			get { return (PreviewVM)GetValue(PreviewVMProperty); }
			set { SetValue(PreviewVMProperty, value); }
		}

		/// <summary>
		/// Closes the overlay the button belongs to; the channel then takes it away.
		/// </summary>
		private void Remove_Click(object sender, RoutedEventArgs e)
		{
			((BaseOverlayVM)((FrameworkElement)sender).DataContext).Close();
		}
	}
}
