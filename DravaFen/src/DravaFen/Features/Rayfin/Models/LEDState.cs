namespace DravaFen.Features.Rayfin.Models
{
    public class LEDState
    {
        public bool LampIsOn { get; set; }
        public int LampBrightness { get; set; }
        public bool IsStrobeEnabled { get; set; }
        public int StrobeBrightness { get; set; }
    }
}
