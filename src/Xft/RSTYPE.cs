/*
 * NONE is 0 and the default, then SIMPLE, CURVE, CURVE01 and RANDOM run 1 to 4.
 */
namespace Xft
{
    public enum RSTYPE
    {
        NONE = 0,
        SIMPLE = 1,
        CURVE = 2,
        CURVE01 = 3,
        RANDOM = 4,
    }
}
