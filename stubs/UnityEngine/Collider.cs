// Stand-in for UnityEngine.Collider (3D physics, not rebuilt): holds its enabled and trigger flags; nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
}
