using SoldeNia.Core.Desktop.Services;
using SymeBex.FenreRia.Interfaces;
using SymeBex.FenreRia.Services;
using SymeBex.FenreRia.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace DravaFen.Features.Input;

public partial class InputsWizard : UserControl, INotifyPropertyChanged
{
    public static readonly DependencyProperty HDSDCamerasProperty;
    public static readonly DependencyProperty InputsProperty;
    public static readonly DependencyProperty RayfinConnectionServiceProperty;
    public static readonly DependencyProperty RayfinsProperty;
    public static readonly DependencyProperty RTSPCamerasProperty;
    public static readonly DependencyProperty RTSPConnectionServiceProperty;
    public static readonly DependencyProperty TransitionerProperty;

    bool hasRayfins = false;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// HasRayfins has no setter and reads hasRayfins, which starts false. Bindings see a new value
    /// only when PropertyChanged names it.
    /// </summary>
    public bool HasRayfins => hasRayfins;
    /// <summary>
    /// These auto-properties do not go through the DependencyProperty fields above, so setting one
    /// raises no change notice.
    /// </summary>
    public IEnumerable<DetectedVideoVM> HDSDCameras { get; set; }
    public SymeBex.FenreRia.Services.RTSPConnectionService RTSPConnectionService { get; set; }
    public SymeBex.FenreRia.Services.RayfinConnectionService RayfinConnectionService { get; set; }
    /// <summary>
    /// Adding to or removing from Rayfins notifies bindings; assigning a new collection does not.
    /// </summary>
    public ObservableCollection<RayfinCameraControlVM> Rayfins { get; set; }
    public IEnumerable<IRTSPCamera> RTSPCameras { get; set; }
    public IEnumerable<IPreviewInputVM> Inputs { get; set; }
    public TransitionerService Transitioner { get; set; }
}
