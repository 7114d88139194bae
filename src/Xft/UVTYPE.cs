namespace Xft
{
    /// <summary>
    /// UV modes: None is 0 and the default, then sheet animation, scroll and scale.
    /// </summary>
    public enum UVTYPE
    {
        None = 0,
        TextureSheetAnimation = 1,
        UVScroll = 2,
        UVScale = 3,
    }
}
