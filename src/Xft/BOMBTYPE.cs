/*
 * Shapes Planar 0, Spherical 1, Cylindrical 2; Planar is the default.
 */
namespace Xft
{
    public enum BOMBTYPE
    {
        Planar = 0,
        Spherical = 1,
        Cylindrical = 2,
    }
}
