using GalaSoft.MvvmLight;

namespace DravaFen.Features.Rayfin
{
    /// <summary>
    /// The address of one camera, shared by the RestHelper of all its view models.
    /// </summary>
    public class RayfinIPService : ObservableObject
    {
        string ipAddress;

        public RestHelper RestHelper { get; } = new RestHelper();

        public string IPAddress
        {
            get => ipAddress;
            set
            {
                RestHelper.Address = value;
                Set(nameof(IPAddress), ref ipAddress, value);
            }
        }
    }
}
