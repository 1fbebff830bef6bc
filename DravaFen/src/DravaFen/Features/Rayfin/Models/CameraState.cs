namespace DravaFen.Features.Rayfin.Models
{
    /// <summary>
    /// The camera's answer to GET camera and to the camera/ commands (see RestHelper).
    /// </summary>
    public class CameraState
    {
        public float ExposureValue { get; set; }
        public bool IsManualExposure { get; set; }
        public int ISO { get; set; }
        public long ShutterSpeed { get; set; }
        public bool IsShutterLocked { get; set; }
        public float FocusValue { get; set; }
        public bool IsManualFocus { get; set; }
        public int ZoomValue { get; set; }
        public string LensType { get; set; }
        public int JPEGQuality { get; set; }
        public bool IsLiveTransfer { get; set; }
        public bool IsRDIing { get; set; }
    }
}
