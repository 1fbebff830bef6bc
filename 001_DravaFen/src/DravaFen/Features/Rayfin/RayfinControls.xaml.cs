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
    public static readonly DependencyProperty ExposureUpCmdProperty;
    public static readonly DependencyProperty FocusFarCmdProperty;
    public static readonly DependencyProperty FocusNearCmdProperty;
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
    /// These are plain auto-properties, so a value bound through the dependency property does not
    /// show up here.
    /// </summary>
    public ICommand ExposureDownCmd { get; set; }
    public ICommand ExposureUpCmd { get; set; }
    public ICommand FocusFarCmd { get; set; }
    public ICommand FocusNearCmd { get; set; }
    /// <summary>
    /// Holds the sync state shown by the controls; like the commands, it does not read the matching
    /// dependency property.
    /// </summary>
    public bool IsSynced { get; set; }
    public ICommand ISODownCmd { get; set; }
    public ICommand ISOUpCmd { get; set; }
    public ICommand SetExposureCmd { get; set; }
    public ICommand SetExposureValueCmd { get; set; }
    public ICommand SetFocusCmd { get; set; }
    public ICommand ShutterDownCmd { get; set; }
    public ICommand ShutterUpCmd { get; set; }
    public ICommand StartRDICmd { get; set; }
    public ICommand StopRDICmd { get; set; }
    public ICommand TakeStillCmd { get; set; }
    public ICommand ToggleLampCmd { get; set; }
    public ICommand ToggleLaserCmd { get; set; }
    public ICommand ToggleStillModeCmd { get; set; }
    public ICommand ToggleStrobeCmd { get; set; }
    public ICommand ZoomInCmd { get; set; }
    public ICommand ZoomOutCmd { get; set; }
}
