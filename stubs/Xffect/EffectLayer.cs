// Stand-in for Xffect's emitter layer (Xft.EffectLayer, not rebuilt: nothing is emitted): holds the emit point and the velocity axis it would emit along.
using UnityEngine;

namespace Xft
{
    public class EffectLayer : MonoBehaviour
    {
        public Vector3 OriVelocityAxis;

        public Vector3 EmitPoint;
    }
}
