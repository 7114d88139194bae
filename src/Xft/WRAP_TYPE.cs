namespace Xft
{
    /// <summary>
    /// CLAMP 0, LOOP 1, REVERSE 2, the same codes as COLOR_GRADUAL_TYPE.
    /// </summary>
    public enum WRAP_TYPE
    {
        CLAMP = 0,
        LOOP = 1,
        REVERSE = 2,
    }
}
