using System.Collections.Generic;

namespace SoldeNia.Standard.Models
{
    public class ActivationResult
    {
        public bool IsSuccess { get; set; }

        /// <summary>
        /// The message for the user when the activation failed.
        /// </summary>
        public string Response { get; set; }

        public IEnumerable<StreamClientInfo> ClientInfo { get; set; }
    }
}
