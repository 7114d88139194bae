namespace Xft
{
    /// <summary>
    /// Shares codes 0 to 2 with XEventType, but 3 and 4 differ and TimeScale is 7 here, not 4.
    /// </summary>
    public enum XftEventType
    {
        CameraShake = 0,
        Sound = 1,
        Light = 2,
        CameraRadialBlur = 3,
        CameraGlow = 4,
        CameraRadialBlurMask = 5,
        CameraColorInverse = 6,
        TimeScale = 7,
    }
}
