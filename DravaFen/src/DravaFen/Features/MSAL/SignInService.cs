/*
 * Tracks sign-in state through IsSignedIn, using Graph and MSAL client helpers, and declares an
 * event for changes to it.
 */
using Microsoft.Graph;

namespace DravaFen.Features.MSAL
{
    public class SignInService
    {
        private readonly MSGraphHelper graphHelper;
        private readonly MSALClientHelper clientHelper;

        public event System.EventHandler<bool>? IsSignedInChanged;

        public bool IsSignedIn { get; set; }
    }
}
