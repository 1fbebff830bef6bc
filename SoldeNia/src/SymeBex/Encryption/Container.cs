using WIBUSYSTEMS.CodeMeter;

namespace SymeBex.Encryption
{
    /// <summary>
    /// A CodeMeter licence container: a dongle (CmStick), a virtual container bound to this computer (CmAct) or a
    /// cloud container. Its serial number reads "mask-serial", as the CodeMeter tools take it.
    /// </summary>
    public class Container
    {
        public Container(CmBoxInfo boxInfo)
        {
            BoxInfo = boxInfo;
            SerialNumber = $"{boxInfo.BoxMask}-{boxInfo.SerialNumber}";
            Type = boxInfo.BoxMask switch
            {
                130 => ContainerType.CmAct,
                128 => ContainerType.CmCloud,
                >= 1 and <= 3 => ContainerType.CmStick,
                _ => ContainerType.Unknown
            };
        }

        public CmBoxInfo BoxInfo { get; }

        public bool IsCmAct => Type == ContainerType.CmAct;

        public string SerialNumber { get; }

        public ContainerType Type { get; }
    }
}
