/*
 * Mesh emission by vertex, 0 and the default, or by triangle, 1.
 */
namespace Xft
{
    public enum MESHEMIT_TYPE
    {
        ByVertex = 0,
        ByTriangle = 1,
    }
}
