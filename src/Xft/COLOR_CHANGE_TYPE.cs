/*
 * Constant, at 0, is the default; Gradient is 1.
 */
namespace Xft
{
    public enum COLOR_CHANGE_TYPE
    {
        Constant = 0,
        Gradient = 1,
    }
}
