/*
 * Spline emit positions: StartPoint 0 is the default, Random 1, Uniformly 2.
 */
using System;

namespace Xft
{
    public enum EEmitSplinePos
    {
        StartPoint = 0,
        Random = 1,
        Uniformly = 2,
    }
}
