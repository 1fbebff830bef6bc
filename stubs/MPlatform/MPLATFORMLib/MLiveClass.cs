// Stand-in for the video SDK's MPLATFORMLib.MLiveClass (a live capture device input). No devices exist here:
// the device and format lists are empty, and the devices and formats set are kept as given.
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace MPLATFORMLib
{
    public class MLiveClass : MObjectBase
    {
        private readonly ConcurrentDictionary<string, (string name, string param)> devices = new ConcurrentDictionary<string, (string, string)>();

        /// <summary>
        /// Returns S_OK (0).
        /// </summary>
        public int DeviceSet(string bsDeviceType, string bsName, string bsParam)
        {
            devices[bsDeviceType] = (bsName ?? string.Empty, bsParam ?? string.Empty);
            return 0;
        }

        /// <summary>
        /// The device last set for the type (empty if none); it is in no list, so the index is -1.
        /// </summary>
        public void DeviceGet(string bsDeviceType, out string pbsName, out string pbsParam, out int pnIndex)
        {
            devices.TryGetValue(bsDeviceType, out var device);
            pbsName = device.name ?? string.Empty;
            pbsParam = device.param ?? string.Empty;
            pnIndex = -1;
        }

        /// <summary>
        /// Device lists are empty. Returns S_OK (0).
        /// </summary>
        public int DeviceGetCount(int nIndex, string bsDeviceType, out int pnCount)
        {
            pnCount = 0;
            return 0;
        }

        public int DeviceGetByIndex(int nIndex, string bsDeviceType, int nDeviceIndex, out string pbsName, out string pbsParam)
        {
            throw new COMException($"No {bsDeviceType} device at index {nDeviceIndex}.");
        }

        /// <summary>
        /// The same look-up for callers that pass the strings by ref.
        /// </summary>
        public int DeviceGetByIndex(int nIndex, string bsDeviceType, int nDeviceIndex, ref string pbsName, ref string pbsParam, int nReserved = 0)
        {
            return DeviceGetByIndex(nIndex, bsDeviceType, nDeviceIndex, out pbsName, out pbsParam);
        }

        /// <summary>
        /// No device, so no formats to choose from.
        /// </summary>
        public void FormatVideoGetCount(eMFormatType eType, out int pnCount)
        {
            pnCount = 0;
        }

        public void FormatVideoGetByIndex(eMFormatType eType, int nIndex, out M_VID_PROPS pVidProps, out string pbsName)
        {
            throw new COMException($"No video format at index {nIndex}.");
        }
    }
}
