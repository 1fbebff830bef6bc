using System;
using WIBUSYSTEMS.CodeMeter;

namespace SymeBex.Encryption
{
    /// <summary>
    /// One product licence (product item) of a container, as CodeMeter reports it. An expiration of
    /// DateTime.MinValue means the licence does not expire.
    /// </summary>
    public class ProductLicense
    {
        private readonly CmBoxEntry2 entry;

        public ProductLicense(CmBoxEntry2 entry)
        {
            this.entry = entry;
        }

        public uint FirmCode => entry.FirmCode;

        public uint ProductCode => entry.ProductCode;

        public DateTime GetExpiration() => entry.ExpirationTime;

        public uint GetFeatureMap() => entry.FeatureMap;

        public DateTime GetMaintenancePeriodEnd() => entry.MaintenancePeriodEnd;

        public DateTime GetMaintenancePeriodStart() => entry.MaintenancePeriodStart;
    }
}
