// Stand-in for the CodeMeter runtime's .NET API (WIBUSYSTEMS.CodeMeter, shipped with the runtime, not served by the
// registry), with only the members the SymeBex.Encryption wrapper calls. CodeMeter is a licence server, so this
// stand-in always refuses: it reaches no CodeMeter service, finds no licence containers and holds no licences.
namespace WIBUSYSTEMS.CodeMeter
{
    using System;

    public enum CmAccessOption : uint { Local = 0 }

    public enum CmGetBoxesOption : uint { AllPorts = 0 }

    public enum GetBoxContentsOption : uint { AllEntries = 0 }

    /// <summary>Handle to a CodeMeter connection.</summary>
    public class HCMSysEntry
    {
    }

    /// <summary>What a connection asks for.</summary>
    public class CmAccess2
    {
        public uint FirmCode;
        public uint ProductCode;
    }

    /// <summary>One licence container (dongle, CmAct or cloud container).</summary>
    public class CmBoxInfo
    {
        public ushort BoxMask;
        public uint SerialNumber;
    }

    /// <summary>One firm item or product item of a container.</summary>
    public class CmBoxEntry2
    {
        public uint FirmCode;
        public uint ProductCode;
        public uint FeatureMap;
        public DateTime ExpirationTime;
        public DateTime MaintenancePeriodStart;
        public DateTime MaintenancePeriodEnd;
    }

    public class Api
    {
        /// <summary>Always refuses: no CodeMeter service answers, so no handle is given.</summary>
        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access) => null;

        /// <summary>Never a container: returns the count 0 and fills nothing.</summary>
        public int CmGetBoxes(HCMSysEntry hcmse, CmGetBoxesOption option, CmBoxInfo[] boxes) => 0;

        /// <summary>Never a licence: returns the count 0 and fills nothing.</summary>
        public int CmGetBoxContents2(HCMSysEntry hcmse, GetBoxContentsOption option, uint firmCode, CmBoxInfo box, CmBoxEntry2[] entries) => 0;

        public bool CmRelease(HCMSysEntry hcmse) => hcmse != null;
    }
}
