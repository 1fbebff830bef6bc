namespace SoldeNia.Standard.Models
{
    /// <summary>
    /// Sent to the activation server as JSON.
    /// </summary>
    public class ActivationRequest
    {
        public string Code { get; set; }

        public string MACAddress { get; set; }

        public int NumberOfStreamClients { get; set; }
    }
}
