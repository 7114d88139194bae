namespace Xft
{
    /// <summary>
    /// Shake driven by Spring, 0 and the default, or by Curve, 1.
    /// </summary>
    public enum XCameraShakeType
    {
        Spring = 0,
        Curve = 1,
    }
}
