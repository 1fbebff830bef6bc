using Microsoft.WindowsAPICodePack.Dialogs;
using MvvmDialogs;
using SoldeNia.Core.Desktop;
using SoldeNia.Core.Desktop.Messaging.Messages;
using SymeBex.Extensions;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard
{
	/// <summary>
	/// Interaction logic for MediaFoldersFiles.xaml
	/// </summary>
	public partial class MediaFoldersFiles : UserControl
	{
		/// <summary>
		/// These dependency properties are registered, but the CLR properties below are
		/// auto-properties, so setting those from code does not change the dependency values that
		/// bindings use.
		/// </summary>
		public static readonly DependencyProperty CanChangeRecordProperty = DependencyProperty.Register(
			nameof(CanChangeRecord), typeof(bool), typeof(MediaFoldersFiles));

		public static readonly DependencyProperty ShowDataProperty = DependencyProperty.Register(
			nameof(ShowData), typeof(bool), typeof(MediaFoldersFiles));

		public static readonly DependencyProperty ShowRecordingProperty = DependencyProperty.Register(
			nameof(ShowRecording), typeof(bool), typeof(MediaFoldersFiles));

		public static readonly DependencyProperty ShowStillsProperty = DependencyProperty.Register(
			nameof(ShowStills), typeof(bool), typeof(MediaFoldersFiles));
		/// <summary>
		/// Only assigned in code; WPF bindings do not reach it.
		/// </summary>
		public bool CanChangeRecord { get; set; }

		public bool ShowRecording { get; set; }
		public bool ShowStills { get; set; }

		public bool ShowData { get; set; }
	}
}
