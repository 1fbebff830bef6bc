/*
 * Plain data holder pairing a numeric Id with a MAC address string.
 */
namespace SymeBex.FenreRia.ViewModels
{
    public class SourceInfo
    {
        #region Properties
        public int Id { get; set; }

        public string MACAddress { get; set; }
        #endregion
    }
}
