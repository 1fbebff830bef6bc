/*
 * Defines a WPF user control that takes its camera commands and its sync state from outside
 * through dependency properties. The static constructor registers every property once for the
 * type, the CLR wrappers forward to GetValue and SetValue, and the instance constructor loads the
 * markup. No metadata is passed at registration, so each command starts as null, IsSynced starts
 * false, and bindings default to one-way from the host into the control.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace DravaFen.Features.Rayfin;

/// <summary>
/// Interaction logic for RayfinControls.xaml
/// </summary>
public partial class RayfinControls : UserControl
{
    /// <summary>
    /// Each command property has a dependency property so the hosting view can bind camera commands
    /// such as focus, exposure, lamp, laser and strobe.
    /// </summary>
    public static readonly DependencyProperty ExposureDownCmdProperty;
    /// <summary>
    /// These fields are assigned only in the static constructor, which runs before any instance is
    /// created or any static member is used, so every field is set before GetValue can read it.
    /// </summary>
    public static readonly DependencyProperty ExposureUpCmdProperty;
    public static readonly DependencyProperty FocusFarCmdProperty;
    public static readonly DependencyProperty FocusNearCmdProperty;
    /// <summary>
    /// Registered as bool, so its unset value is false rather than null, which lets the wrapper's
    /// (bool) cast succeed on a fresh control.
    /// </summary>
    public static readonly DependencyProperty IsSyncedProperty;
    public static readonly DependencyProperty ISODownCmdProperty;
    public static readonly DependencyProperty ISOUpCmdProperty;
    public static readonly DependencyProperty SetExposureCmdProperty;
    public static readonly DependencyProperty SetExposureValueCmdProperty;
    public static readonly DependencyProperty SetFocusCmdProperty;
    public static readonly DependencyProperty ShutterDownCmdProperty;
    public static readonly DependencyProperty ShutterUpCmdProperty;
    public static readonly DependencyProperty StartRDICmdProperty;
    public static readonly DependencyProperty StopRDICmdProperty;
    public static readonly DependencyProperty TakeStillCmdProperty;
    public static readonly DependencyProperty ToggleLampCmdProperty;
    public static readonly DependencyProperty ToggleLaserCmdProperty;
    public static readonly DependencyProperty ToggleStillModeCmdProperty;
    public static readonly DependencyProperty ToggleStrobeCmdProperty;
    public static readonly DependencyProperty ZoomInCmdProperty;
    public static readonly DependencyProperty ZoomOutCmdProperty;
    /// <summary>
    /// Each property reads and writes its dependency property, so bound values show up here.
    /// </summary>
    public ICommand ExposureDownCmd { get => (ICommand)GetValue(ExposureDownCmdProperty); set => SetValue(ExposureDownCmdProperty, value); }
    /// <summary>
    /// Bindings and markup call SetValue directly and skip these wrappers, so logic added to a
    /// setter would not run for bound values; a property-changed callback in the registration is
    /// where such logic belongs.
    /// </summary>
    public ICommand ExposureUpCmd { get => (ICommand)GetValue(ExposureUpCmdProperty); set => SetValue(ExposureUpCmdProperty, value); }
    public ICommand FocusFarCmd { get => (ICommand)GetValue(FocusFarCmdProperty); set => SetValue(FocusFarCmdProperty, value); }
    public ICommand FocusNearCmd { get => (ICommand)GetValue(FocusNearCmdProperty); set => SetValue(FocusNearCmdProperty, value); }
    /// <summary>
    /// Holds the sync state shown by the controls, through its dependency property like the
    /// commands.
    /// </summary>
    public bool IsSynced { get => (bool)GetValue(IsSyncedProperty); set => SetValue(IsSyncedProperty, value); }
    /// <summary>
    /// Returns null until the host sets or binds it, so code that invokes it directly must check
    /// for null first.
    /// </summary>
    public ICommand ISODownCmd { get => (ICommand)GetValue(ISODownCmdProperty); set => SetValue(ISODownCmdProperty, value); }
    /// <summary>
    /// SetValue checks each value against the registered ICommand type and throws on a mismatch, so
    /// the cast in the getter only ever sees null or a command.
    /// </summary>
    public ICommand ISOUpCmd { get => (ICommand)GetValue(ISOUpCmdProperty); set => SetValue(ISOUpCmdProperty, value); }
    public ICommand SetExposureCmd { get => (ICommand)GetValue(SetExposureCmdProperty); set => SetValue(SetExposureCmdProperty, value); }
    public ICommand SetExposureValueCmd { get => (ICommand)GetValue(SetExposureValueCmdProperty); set => SetValue(SetExposureValueCmdProperty, value); }
    public ICommand SetFocusCmd { get => (ICommand)GetValue(SetFocusCmdProperty); set => SetValue(SetFocusCmdProperty, value); }
    public ICommand ShutterDownCmd { get => (ICommand)GetValue(ShutterDownCmdProperty); set => SetValue(ShutterDownCmdProperty, value); }
    public ICommand ShutterUpCmd { get => (ICommand)GetValue(ShutterUpCmdProperty); set => SetValue(ShutterUpCmdProperty, value); }
    public ICommand StartRDICmd { get => (ICommand)GetValue(StartRDICmdProperty); set => SetValue(StartRDICmdProperty, value); }
    public ICommand StopRDICmd { get => (ICommand)GetValue(StopRDICmdProperty); set => SetValue(StopRDICmdProperty, value); }
    public ICommand TakeStillCmd { get => (ICommand)GetValue(TakeStillCmdProperty); set => SetValue(TakeStillCmdProperty, value); }
    public ICommand ToggleLampCmd { get => (ICommand)GetValue(ToggleLampCmdProperty); set => SetValue(ToggleLampCmdProperty, value); }
    public ICommand ToggleLaserCmd { get => (ICommand)GetValue(ToggleLaserCmdProperty); set => SetValue(ToggleLaserCmdProperty, value); }
    public ICommand ToggleStillModeCmd { get => (ICommand)GetValue(ToggleStillModeCmdProperty); set => SetValue(ToggleStillModeCmdProperty, value); }
    public ICommand ToggleStrobeCmd { get => (ICommand)GetValue(ToggleStrobeCmdProperty); set => SetValue(ToggleStrobeCmdProperty, value); }
    public ICommand ZoomInCmd { get => (ICommand)GetValue(ZoomInCmdProperty); set => SetValue(ZoomInCmdProperty, value); }
    public ICommand ZoomOutCmd { get => (ICommand)GetValue(ZoomOutCmdProperty); set => SetValue(ZoomOutCmdProperty, value); }

    /// <summary>
    /// All twenty-one registrations happen here, each exactly once for this owner type, because
    /// registering the same name twice on RayfinControls throws.
    /// </summary>
    static RayfinControls()
    {
        // Markup binds by the registered name, so taking it from nameof keeps the name matched to
        // its wrapper through renames.
        ExposureDownCmdProperty = DependencyProperty.Register(nameof(ExposureDownCmd), typeof(ICommand), typeof(RayfinControls));
        ExposureUpCmdProperty = DependencyProperty.Register(nameof(ExposureUpCmd), typeof(ICommand), typeof(RayfinControls));
        FocusFarCmdProperty = DependencyProperty.Register(nameof(FocusFarCmd), typeof(ICommand), typeof(RayfinControls));
        FocusNearCmdProperty = DependencyProperty.Register(nameof(FocusNearCmd), typeof(ICommand), typeof(RayfinControls));
        // Setting IsSynced from inside the control stores a local value, which replaces any
        // one-way binding the host has placed on it.
        IsSyncedProperty = DependencyProperty.Register(nameof(IsSynced), typeof(bool), typeof(RayfinControls));
        ISODownCmdProperty = DependencyProperty.Register(nameof(ISODownCmd), typeof(ICommand), typeof(RayfinControls));
        ISOUpCmdProperty = DependencyProperty.Register(nameof(ISOUpCmd), typeof(ICommand), typeof(RayfinControls));
        SetExposureCmdProperty = DependencyProperty.Register(nameof(SetExposureCmd), typeof(ICommand), typeof(RayfinControls));
        SetExposureValueCmdProperty = DependencyProperty.Register(nameof(SetExposureValueCmd), typeof(ICommand), typeof(RayfinControls));
        SetFocusCmdProperty = DependencyProperty.Register(nameof(SetFocusCmd), typeof(ICommand), typeof(RayfinControls));
        ShutterDownCmdProperty = DependencyProperty.Register(nameof(ShutterDownCmd), typeof(ICommand), typeof(RayfinControls));
        ShutterUpCmdProperty = DependencyProperty.Register(nameof(ShutterUpCmd), typeof(ICommand), typeof(RayfinControls));
        StartRDICmdProperty = DependencyProperty.Register(nameof(StartRDICmd), typeof(ICommand), typeof(RayfinControls));
        StopRDICmdProperty = DependencyProperty.Register(nameof(StopRDICmd), typeof(ICommand), typeof(RayfinControls));
        TakeStillCmdProperty = DependencyProperty.Register(nameof(TakeStillCmd), typeof(ICommand), typeof(RayfinControls));
        ToggleLampCmdProperty = DependencyProperty.Register(nameof(ToggleLampCmd), typeof(ICommand), typeof(RayfinControls));
        ToggleLaserCmdProperty = DependencyProperty.Register(nameof(ToggleLaserCmd), typeof(ICommand), typeof(RayfinControls));
        ToggleStillModeCmdProperty = DependencyProperty.Register(nameof(ToggleStillModeCmd), typeof(ICommand), typeof(RayfinControls));
        ToggleStrobeCmdProperty = DependencyProperty.Register(nameof(ToggleStrobeCmd), typeof(ICommand), typeof(RayfinControls));
        // The order of registration carries no meaning here, since no property's metadata or
        // callback refers to another property.
        ZoomInCmdProperty = DependencyProperty.Register(nameof(ZoomInCmd), typeof(ICommand), typeof(RayfinControls));
        ZoomOutCmdProperty = DependencyProperty.Register(nameof(ZoomOutCmd), typeof(ICommand), typeof(RayfinControls));
    }

    /// <summary>
    /// Every instance shares the static registrations but holds its own values, so two controls can
    /// be bound to different sets of commands.
    /// </summary>
    public RayfinControls()
    {
        // Loads the control's markup; without this call the control shows nothing, although its
        // dependency properties still hold values.
        InitializeComponent();
    }
}
