using SoldeNia.Core.Desktop;
using SymeBex.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
	/// <summary>
	/// Interaction logic for MediaFoldersFiles.xaml. The media capture transitioner builds it by type, with
	/// nothing to set its flags, so recordings and stills are shown and changeable unless a host says otherwise.
	/// </summary>
	public partial class MediaFoldersFiles : UserControl
	{
		public static readonly DependencyProperty CanChangeRecordProperty = DependencyProperty.Register(
			nameof(CanChangeRecord), typeof(bool), typeof(MediaFoldersFiles), new PropertyMetadata(true));

		public static readonly DependencyProperty ShowDataProperty = DependencyProperty.Register(
			nameof(ShowData), typeof(bool), typeof(MediaFoldersFiles));

		public static readonly DependencyProperty ShowRecordingProperty = DependencyProperty.Register(
			nameof(ShowRecording), typeof(bool), typeof(MediaFoldersFiles), new PropertyMetadata(true));

		public static readonly DependencyProperty ShowStillsProperty = DependencyProperty.Register(
			nameof(ShowStills), typeof(bool), typeof(MediaFoldersFiles), new PropertyMetadata(true));

		public MediaFoldersFiles()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Wrappers over the dependency properties above, so code and bindings share one value.
		/// </summary>
		public bool CanChangeRecord { get => (bool)GetValue(CanChangeRecordProperty); set => SetValue(CanChangeRecordProperty, value); }

		public bool ShowRecording { get => (bool)GetValue(ShowRecordingProperty); set => SetValue(ShowRecordingProperty, value); }
		public bool ShowStills { get => (bool)GetValue(ShowStillsProperty); set => SetValue(ShowStillsProperty, value); }

		public bool ShowData { get => (bool)GetValue(ShowDataProperty); set => SetValue(ShowDataProperty, value); }
	}
}
