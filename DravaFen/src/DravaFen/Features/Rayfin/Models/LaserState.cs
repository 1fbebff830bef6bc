namespace DravaFen.Features.Rayfin.Models
{
    public class LaserState
    {
        public bool LaserIsOn { get; set; }
        public bool IsInverted { get; set; }
    }
}
