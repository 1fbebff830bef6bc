using SoldeNia.Standard.Helpers;
using SymeBex.Interfaces;

namespace SoldeNia.Core.Desktop
{
    /// <summary>
    /// The one dispatcher for code that is not handed one: the WPF application's.
    /// </summary>
    public static class GlobalDispatcher
    {
        public static IDispatcher Instance { get; } = new AppDispatcher();
    }
}
