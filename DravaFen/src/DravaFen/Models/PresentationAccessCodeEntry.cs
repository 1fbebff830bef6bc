/*
 * Pairs a presentation with an access code that is read-only and starts as an empty string.
 */
using GalaSoft.MvvmLight;

using SoldeNia.Standard.Models;

namespace DravaFen.Models
{
    public class PresentationAccessCodeEntry : ObservableObject
    {
        private string accessCode = "";

        public string AccessCode
        {
            get => accessCode;
        }

        public Presentation Presentation { get; init; } = null!;
    }
}
