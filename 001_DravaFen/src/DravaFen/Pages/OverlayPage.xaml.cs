using System.Text.Json;
using System.Windows.Controls;
using System.Windows;
using MaterialDesignThemes.Wpf;
using MIE_BDC1;
using MIE_BDC1.Models;
using DravaFen.Services;
using DravaFen.ViewModels;
using SoldeNia.Core.Desktop.Helpers;
using SoldeNia.Core.Desktop.Communicators;
using SymeBex.Converters;
using SymeBex.Events;
using SymeBex.FenreRia.Models;
using SymeBex.FenreRia.ViewModels;
using ImageMagick;
using SoldeNia.Standard.Helpers;
using SymeBex.Helpers;
using SymeBex.FenreRia.Services;
using MessageBoxResult = MahApps.Metro.Controls.Dialogs.MessageDialogResult;
using System.IO.Pipes;
using SoldeNia.Core.Desktop.Constants;
using SoldeNia.Core.Desktop.IOC;
using SoldeNia.Core.Desktop.Models;
using SoldeNia.Standard.Abstract;
using SoldeNia.Standard.CrossPlatform.Utilities;
using SoldeNia.Standard.Device;
using SoldeNia.Standard.Enum;
using SoldeNia.Standard.Event;
using SoldeNia.Standard.Models;
using SoldeNia.Standard.Services;
using DravaFen.Features.Output;
using SymeBex.Events.Models;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using Common = SoldeNia.Standard.Common.Common;

namespace DravaFen.Pages
{
	/// <summary>
	/// Interaction logic for OverlayPage.xaml
	/// </summary>
	public partial class OverlayPage : UserControl
	{
		/// <summary>
		/// Registered as a dependency property so XAML can bind PreviewVM; the default is null
		/// until a view model is set.
		/// </summary>
		public static readonly DependencyProperty PreviewVMProperty = DependencyProperty.Register("PreviewVM", typeof(PreviewVM), typeof(OverlayPage), new PropertyMetadata(null));
		public PreviewVM PreviewVM
		{
			get { return (PreviewVM)GetValue(PreviewVMProperty); }
			set { SetValue(PreviewVMProperty, value); }
		}
	}
}
