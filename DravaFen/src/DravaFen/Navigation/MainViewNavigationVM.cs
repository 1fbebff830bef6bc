using GalaSoft.MvvmLight;

namespace DravaFen.Navigation
{
    /// <summary>
    /// The main window's navigation, registered in the IOC by the locator and unregistered by its Cleanup.
    /// </summary>
    public class MainViewNavigationVM : ObservableObject
    {
    }
}
