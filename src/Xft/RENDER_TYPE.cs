/*
 * Render kinds run 0 to 6; Sprite, at 0, is the default.
 */
namespace Xft
{
    public enum RENDER_TYPE
    {
        Sprite = 0,
        RibbonTrail = 1,
        Cone = 2,
        CustomMesh = 3,
        Rope = 4,
        SphericalBillboard = 5,
        SplineTrail = 6,
    }
}
