namespace SoldeNia.Core.Desktop.Interfaces
{
    public interface IOnvifCamera
    {
        string CameraName { get; }

        string IPAddress { get; }
    }
}
