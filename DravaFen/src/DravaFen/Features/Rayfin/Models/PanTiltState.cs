namespace DravaFen.Features.Rayfin.Models
{
    public class PanTiltState
    {
        public int Pan { get; set; }
        public int Tilt { get; set; }
    }
}
