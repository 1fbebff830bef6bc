namespace DravaFen.Features.Rayfin.Models
{
    public class WhiteBalanceState
    {
        public bool IsAuto { get; set; }
        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
    }
}
