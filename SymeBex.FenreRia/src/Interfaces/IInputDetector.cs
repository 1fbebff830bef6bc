using SymeBex.FenreRia.ViewModels;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SymeBex.FenreRia.Interfaces
{
    /// <summary>
    /// Watches the capture devices and lists those that carry a live signal.
    /// </summary>
    public interface IInputDetector
    {
        ObservableCollection<DetectedVideoVM> Cameras { get; }

        Task Start();
    }
}
