using System.Collections.Generic;
using GalaSoft.MvvmLight;
using DravaFen.Properties;
using SymeBex.Extras;

namespace DravaFen.Features.Rayfin;

public class AuxDevicesVM : ObservableObject
{
    private readonly RestHelper restHelper;
    private bool isLaserConfigured;
    private bool isLEDConfigured;
    private bool isPanTiltConfigured;

    public bool IsLaserConfigured => isLaserConfigured;

    /// <summary>
    /// Maps each device type to its display text; Devices maps slot numbers to the type placed
    /// there.
    /// </summary>
    public Dictionary<AuxDeviceTypes, string> AvailableDevices { get; }
    public bool IsLEDConfigured => isLEDConfigured;
    public ObservableDictionary<int, AuxDeviceTypes> Devices { get; }
    public bool IsPanTiltConfigured => isPanTiltConfigured;
}
