using GalaSoft.MvvmLight;
using SymeBex.Encryption;
using System;
using System.Linq;

namespace SoldeNia.Core.Desktop.Services
{
    /// <summary>
    /// Checks the CodeMeter licence of one product: valid only when a licence container of this computer
    /// holds a licence of the product code that has not expired (an expiry in year 1 means none).
    /// </summary>
    public class ValidationService : ObservableObject
    {
        private readonly Codemeter codemeter;
        private readonly uint productCode;
        private bool isValidated;
        private bool isValidationComplete;

        public ValidationService(Codemeter codemeter, uint productCode)
        {
            this.codemeter = codemeter;
            this.productCode = productCode;
        }

        public bool IsValidated
        {
            get => isValidated;
            private set => Set(nameof(IsValidated), ref isValidated, value);
        }

        public bool IsValidationComplete
        {
            get => isValidationComplete;
            private set => Set(nameof(IsValidationComplete), ref isValidationComplete, value);
        }

        public bool Validate()
        {
            IsValidated = codemeter.GetContainers().Any(c => codemeter.GetFirmCodes(c).Distinct()
                .Any(f => codemeter.GetLicenses(c, f, productCode).Any(l => l.GetExpiration().Year <= 1 || l.GetExpiration() > DateTime.Now)));
            IsValidationComplete = true;
            return IsValidated;
        }
    }
}
