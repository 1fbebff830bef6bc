namespace DravaFen.Features.Rayfin.Models
{
    public class NetworkState
    {
        public bool IsStatic { get; set; }
        public string IPAddress { get; set; }
        public string SubnetMask { get; set; }
        public string Gateway { get; set; }
        public string DNS1 { get; set; }
        public string DNS2 { get; set; }
    }
}
