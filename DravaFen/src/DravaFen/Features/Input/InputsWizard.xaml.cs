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
    public InputsWizard()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty HDSDCamerasProperty = DependencyProperty.Register(nameof(HDSDCameras), typeof(IEnumerable<DetectedVideoVM>), typeof(InputsWizard));
    public static readonly DependencyProperty InputsProperty = DependencyProperty.Register(nameof(Inputs), typeof(IEnumerable<IPreviewInputVM>), typeof(InputsWizard));
    public static readonly DependencyProperty RayfinConnectionServiceProperty = DependencyProperty.Register(nameof(RayfinConnectionService), typeof(SymeBex.FenreRia.Services.RayfinConnectionService), typeof(InputsWizard));
    public static readonly DependencyProperty RayfinsProperty = DependencyProperty.Register(nameof(Rayfins), typeof(ObservableCollection<RayfinCameraControlVM>), typeof(InputsWizard));
    public static readonly DependencyProperty RTSPCamerasProperty = DependencyProperty.Register(nameof(RTSPCameras), typeof(IEnumerable<IRTSPCamera>), typeof(InputsWizard));
    public static readonly DependencyProperty RTSPConnectionServiceProperty = DependencyProperty.Register(nameof(RTSPConnectionService), typeof(SymeBex.FenreRia.Services.RTSPConnectionService), typeof(InputsWizard));
    public static readonly DependencyProperty TransitionerProperty = DependencyProperty.Register(nameof(Transitioner), typeof(TransitionerService), typeof(InputsWizard));

    bool hasRayfins = false;

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// HasRayfins has no setter and reads hasRayfins, which starts false. Bindings see a new value
    /// only when PropertyChanged names it.
    /// </summary>
    public bool HasRayfins => hasRayfins;
    public IEnumerable<DetectedVideoVM> HDSDCameras
    {
        get => (IEnumerable<DetectedVideoVM>)GetValue(HDSDCamerasProperty);
        set => SetValue(HDSDCamerasProperty, value);
    }
    public SymeBex.FenreRia.Services.RTSPConnectionService RTSPConnectionService
    {
        get => (SymeBex.FenreRia.Services.RTSPConnectionService)GetValue(RTSPConnectionServiceProperty);
        set => SetValue(RTSPConnectionServiceProperty, value);
    }
    public SymeBex.FenreRia.Services.RayfinConnectionService RayfinConnectionService
    {
        get => (SymeBex.FenreRia.Services.RayfinConnectionService)GetValue(RayfinConnectionServiceProperty);
        set => SetValue(RayfinConnectionServiceProperty, value);
    }
    /// <summary>
    /// Adding to or removing from Rayfins notifies bindings, and so does assigning a new collection.
    /// </summary>
    public ObservableCollection<RayfinCameraControlVM> Rayfins
    {
        get => (ObservableCollection<RayfinCameraControlVM>)GetValue(RayfinsProperty);
        set => SetValue(RayfinsProperty, value);
    }
    public IEnumerable<IRTSPCamera> RTSPCameras
    {
        get => (IEnumerable<IRTSPCamera>)GetValue(RTSPCamerasProperty);
        set => SetValue(RTSPCamerasProperty, value);
    }
    public IEnumerable<IPreviewInputVM> Inputs
    {
        get => (IEnumerable<IPreviewInputVM>)GetValue(InputsProperty);
        set => SetValue(InputsProperty, value);
    }
    public TransitionerService Transitioner
    {
        get => (TransitionerService)GetValue(TransitionerProperty);
        set => SetValue(TransitionerProperty, value);
    }
}
