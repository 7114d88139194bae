/*
 * Affector kinds numbered explicitly from 0 to 13 with no gaps; RotateAffector, at 0, is the
 * default value.
 */
namespace Xft
{
    public enum AFFECTORTYPE
    {
        RotateAffector = 0,
        UVAffector = 1,
        UVRotAffector = 2,
        ScaleAffector = 3,
        ColorAffector = 4,
        GravityAffector = 5,
        BombAffector = 6,
        AirFieldAffector = 7,
        JetAffector = 8,
        VortexAffector = 9,
        TurbulenceAffector = 10,
        DragAffector = 11,
        SineAffector = 12,
        UVScaleAffector = 13,
    }
}
