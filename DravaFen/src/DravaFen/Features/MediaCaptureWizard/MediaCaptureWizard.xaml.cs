using SoldeNia.Core.Desktop.Services;
using SymeBex.DVR.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard;

public partial class MediaCaptureWizard : UserControl
{
    public static readonly DependencyProperty BlackboxServiceProperty = DependencyProperty.Register(
        nameof(BlackboxService), typeof(BlackboxService), typeof(MediaCaptureWizard));
    public static readonly DependencyProperty FrameGrabServiceProperty = DependencyProperty.Register(
        nameof(FrameGrabService), typeof(DravaFen.Services.FrameGrabService), typeof(MediaCaptureWizard));
    public static readonly DependencyProperty SoldeNiaRecordingVMProperty = DependencyProperty.Register(
        nameof(SoldeNiaRecordingVM), typeof(SymeBex.DVR.ViewModels.SoldeNiaRecordingVM), typeof(MediaCaptureWizard));
    public static readonly DependencyProperty TransitionerProperty = DependencyProperty.Register(
        nameof(Transitioner), typeof(TransitionerService), typeof(MediaCaptureWizard), new PropertyMetadata(null, Transitioner_Changed));

    public MediaCaptureWizard()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Wrappers over the dependency properties above, so code and bindings share one value.
    /// </summary>
    public DravaFen.Services.FrameGrabService FrameGrabService { get => (DravaFen.Services.FrameGrabService)GetValue(FrameGrabServiceProperty); set => SetValue(FrameGrabServiceProperty, value); }
    public SymeBex.DVR.ViewModels.SoldeNiaRecordingVM SoldeNiaRecordingVM { get => (SymeBex.DVR.ViewModels.SoldeNiaRecordingVM)GetValue(SoldeNiaRecordingVMProperty); set => SetValue(SoldeNiaRecordingVMProperty, value); }
    public TransitionerService Transitioner { get => (TransitionerService)GetValue(TransitionerProperty); set => SetValue(TransitionerProperty, value); }
    public BlackboxService BlackboxService { get => (BlackboxService)GetValue(BlackboxServiceProperty); set => SetValue(BlackboxServiceProperty, value); }

    /// <summary>
    /// A wizard opens on its settings page.
    /// </summary>
    private static void Transitioner_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (e.NewValue is TransitionerService transitioner && transitioner.CurrentViewModel == null)
        {
            transitioner.TransitionToViewModel(typeof(MediaCaptureSettings));
        }
    }
}
