/*
 * Modes CLAMP 0, LOOP 1, REVERSE 2, CURVE 3; CLAMP is the default.
 */
namespace Xft
{
    public enum COLOR_GRADUAL_TYPE
    {
        CLAMP = 0,
        LOOP = 1,
        REVERSE = 2,
        CURVE = 3,
    }
}
