// Stand-in for UnityEngine.Material.HasProperty(int) (Unity engine, not rebuilt): the property id form of HasProperty, as an extension beside the engine stand-in's Material.
namespace UnityEngine
{
    public static class MaterialExtensions
    {
        public static bool HasProperty(this Material material, int nameID)
        {
            return material.HasProperty(Shader.PropertyName(nameID));
        }
    }
}
