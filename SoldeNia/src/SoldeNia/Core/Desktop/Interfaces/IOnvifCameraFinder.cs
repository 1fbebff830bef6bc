using System;

namespace SoldeNia.Core.Desktop.Interfaces
{
    public interface IOnvifCameraFinder
    {
        event EventHandler<IOnvifCamera> CameraFound;

        event EventHandler SearchComplete;

        void Start();
    }
}
