/*
 * Reads the camera's aux slot layout over REST into an observable slot-to-device map and derives
 * one configured flag per device type from it. AvailableDevices is a fixed table built once in the
 * constructor, and GetState must run before Devices or the flags reflect the camera.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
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

    public AuxDevicesVM(RestHelper restHelper)
    {
        this.restHelper = restHelper;
        AvailableDevices = new Dictionary<AuxDeviceTypes, string>
        {
            { AuxDeviceTypes.None, "None" },
            { AuxDeviceTypes.Laser, "Laser" },
            { AuxDeviceTypes.LED, "LED" },
            { AuxDeviceTypes.PanTilt, "Pan and tilt" }
        };
        Devices = new ObservableDictionary<int, AuxDeviceTypes>();
    }

    /// <summary>
    /// Reads which device sits in each aux slot of the camera.
    /// </summary>
    public async Task GetState()
    {
        Dictionary<int, AuxDeviceTypes> slots = await restHelper.GetAsync<Dictionary<int, AuxDeviceTypes>>("aux");
        // Clearing first drops any slot that is absent from the new reply instead of keeping it
        // from an earlier call.
        Devices.Clear();
        foreach (KeyValuePair<int, AuxDeviceTypes> slot in slots)
        {
            Devices.Add(slot.Key, slot.Value);
        }
        // A flag is true when any slot holds that type, so two laser slots still give one true;
        // Set raises PropertyChanged only when the flag actually changes.
        Set(nameof(IsLaserConfigured), ref isLaserConfigured, slots.Values.Contains(AuxDeviceTypes.Laser));
        Set(nameof(IsLEDConfigured), ref isLEDConfigured, slots.Values.Contains(AuxDeviceTypes.LED));
        Set(nameof(IsPanTiltConfigured), ref isPanTiltConfigured, slots.Values.Contains(AuxDeviceTypes.PanTilt));
    }
}
