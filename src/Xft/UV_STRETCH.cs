namespace Xft
{
    /// <summary>
    /// Implicit values: Vertical is 0 and the default, Horizontal is 1.
    /// </summary>
    public enum UV_STRETCH
    {
        Vertical,
        Horizontal,
    }
}
