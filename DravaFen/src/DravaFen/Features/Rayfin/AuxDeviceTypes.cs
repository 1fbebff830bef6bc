namespace DravaFen.Features.Rayfin;

/// <summary>
/// What a Rayfin aux slot holds.
/// </summary>
public enum AuxDeviceTypes
{
    None,
    Laser,
    LED,
    PanTilt
}
