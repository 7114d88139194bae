/*
 * Decay modes None 0, Linear 1, Exponential 2; None is the default.
 */
namespace Xft
{
    public enum BOMBDECAYTYPE
    {
        None = 0,
        Linear = 1,
        Exponential = 2,
    }
}
