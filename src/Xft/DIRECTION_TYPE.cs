/*
 * Direction shapes run 0 to 4; Planar, at 0, is the default.
 */
namespace Xft
{
    public enum DIRECTION_TYPE
    {
        Planar = 0,
        Cone = 1,
        Sphere = 2,
        Cylindrical = 3,
        Spline = 4,
    }
}
