/*
 * Sphere is 0 and the default, CollisionLayer is 1 and Plane is 2.
 */
namespace Xft
{
    public enum COLLITION_TYPE
    {
        Sphere = 0,
        CollisionLayer = 1,
        Plane = 2,
    }
}
