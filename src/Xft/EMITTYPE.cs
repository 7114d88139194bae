/*
 * Emitter shapes run 0 to 6; POINT, at 0, is the default.
 */
namespace Xft
{
    public enum EMITTYPE
    {
        POINT = 0,
        BOX = 1,
        SPHERE = 2,
        CIRCLE = 3,
        LINE = 4,
        Mesh = 5,
        Spline = 6,
    }
}
