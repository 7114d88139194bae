// Stand-in for UnityEngine.Rendering enums (Unity engine, not rebuilt): renderer settings that are only held.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0
    }

    public enum ReflectionProbeUsage
    {
        Off = 0
    }
}
