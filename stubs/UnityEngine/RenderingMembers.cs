// Stand-in for members of Unity's Renderer, ParticleSystem and RenderTexture that the battle effects set (rendering, not rebuilt): the values are held per object; nothing is drawn.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class RenderingMembersExtensions
    {
        private sealed class Held
        {
            public bool useLightProbes = true;
            public float startRotation;
        }

        private static readonly ConditionalWeakTable<Object, Held> s_held = new ConditionalWeakTable<Object, Held>();

        extension(Renderer renderer)
        {
            public bool useLightProbes
            {
                get { return s_held.GetOrCreateValue(renderer).useLightProbes; }
                set { s_held.GetOrCreateValue(renderer).useLightProbes = value; }
            }
        }

        extension(ParticleSystem particleSystem)
        {
            /// <summary>Start rotation of new particles, in radians.</summary>
            public float startRotation
            {
                get { return s_held.GetOrCreateValue(particleSystem).startRotation; }
                set { s_held.GetOrCreateValue(particleSystem).startRotation = value; }
            }
        }

        /// <summary>Nothing is drawn, so there are no contents to drop.</summary>
        public static void DiscardContents(this RenderTexture texture, bool discardColor, bool discardDepth)
        {
        }
    }
}
