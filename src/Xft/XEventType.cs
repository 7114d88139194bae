namespace Xft
{
    /// <summary>
    /// Event kinds run 0 to 4; CameraShake, at 0, is the default.
    /// </summary>
    public enum XEventType
    {
        CameraShake = 0,
        Sound = 1,
        Light = 2,
        CameraEffect = 3,
        TimeScale = 4,
    }
}
