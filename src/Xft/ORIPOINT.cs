/*
 * Nine points: CENTER 0 is the default, corners are 1 to 4, and edge centers are 5 to 8.
 */
namespace Xft
{
    public enum ORIPOINT
    {
        CENTER = 0,
        LEFT_UP = 1,
        LEFT_BOTTOM = 2,
        RIGHT_BOTTOM = 3,
        RIGHT_UP = 4,
        BOTTOM_CENTER = 5,
        TOP_CENTER = 6,
        LEFT_CENTER = 7,
        RIGHT_CENTER = 8,
    }
}
