/// <summary>
/// Where the match camera is pushed for an effect.
/// </summary>
public enum CameraEffectOffset
{
    Normal,
    Left,
    Right,
    DroneZoomBack,
    AirforceZoomBack,
}
