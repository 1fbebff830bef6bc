using System.Linq;
using System.Net.NetworkInformation;

namespace SymeBex.Helpers
{
    public static class StreamCheck
    {
        /// <summary>
        /// The hardware address of the first working network adapter that isn't loopback, or an
        /// empty string when there is none.
        /// </summary>
        public static string GetMACAddress => NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .FirstOrDefault(a => a.Length > 0) ?? string.Empty;
    }
}
