namespace Xft
{
    /// <summary>
    /// Four members run 0 to 3; BILLBOARD, at 0, is the default.
    /// </summary>
    public enum STYPE
    {
        BILLBOARD = 0,
        BILLBOARD_SELF = 1,
        XY = 2,
        BILLBOARD_Y = 3,
    }
}
