/*
 * Emission by rate 0, the default, by distance 1 or by curve 2.
 */
namespace Xft
{
    public enum EEmitWay
    {
        ByRate = 0,
        ByDistance = 1,
        ByCurve = 2,
    }
}
