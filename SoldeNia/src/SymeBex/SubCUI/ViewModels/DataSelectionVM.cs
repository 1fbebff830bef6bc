using GalaSoft.MvvmLight;

namespace SymeBex.SubCUI.ViewModels
{
    /// <summary>
    /// Exposed by the locator for the data selection views; callers use none of its members yet.
    /// </summary>
    public class DataSelectionVM : ObservableObject
    {
    }
}
