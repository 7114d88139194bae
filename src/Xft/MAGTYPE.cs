/*
 * Fixed is 0 and the default; codes 1 and 2 are the curve members.
 */
namespace Xft
{
    public enum MAGTYPE
    {
        Fixed = 0,
        Curve_OBSOLETE = 1,
        Curve01 = 2,
    }
}
