using SoldeNia.Core.Desktop.Services;
using SymeBex.DVR.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.MediaCaptureWizard;

public partial class MediaCaptureWizard : UserControl
{
    public static readonly DependencyProperty BlackboxServiceProperty;
    public static readonly DependencyProperty FrameGrabServiceProperty;
    public static readonly DependencyProperty SoldeNiaRecordingVMProperty;
    public static readonly DependencyProperty TransitionerProperty;

    /// <summary>
    /// These are plain auto-properties, not wrappers over the DependencyProperty fields above.
    /// Setting one raises no change notice to bindings.
    /// </summary>
    public DravaFen.Services.FrameGrabService FrameGrabService { get; set; }
    public SymeBex.DVR.ViewModels.SoldeNiaRecordingVM SoldeNiaRecordingVM { get; set; }
    public TransitionerService Transitioner { get; set; }
    public BlackboxService BlackboxService { get; set; }
}
