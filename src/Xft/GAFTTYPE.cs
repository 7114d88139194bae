/*
 * Two members: Planar at 0, the default, and Spherical at 1.
 */
namespace Xft
{
    public enum GAFTTYPE
    {
        Planar = 0,
        Spherical = 1,
    }
}
