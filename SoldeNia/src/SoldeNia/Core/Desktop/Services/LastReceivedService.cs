using GalaSoft.MvvmLight;

namespace SoldeNia.Core.Desktop.Services
{
    /// <summary>
    /// Exposed by the locator for views; callers use none of its members yet.
    /// </summary>
    public class LastReceivedService : ObservableObject
    {
    }
}
