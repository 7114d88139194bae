// Stand-in for the Xffect particle player (Xft.XffectComponent, not rebuilt: nothing is emitted): active, emitting and stopped states are held.
using UnityEngine;

namespace Xft
{
    public class XffectComponent : MonoBehaviour
    {
        public bool IsEmitting { get; private set; }
        public bool UseWith2DSprite;
        public string SortingLayerName = "Default";
        public int SortingOrder;

        public void Active()
        {
            gameObject.SetActive(true);
            IsEmitting = true;
        }

        public void DeActive()
        {
            IsEmitting = false;
            gameObject.SetActive(false);
        }

        public void Reset()
        {
            IsEmitting = gameObject.activeSelf;
        }

        public void StopEmit()
        {
            IsEmitting = false;
        }

        public void StopSmoothly(float fadeTime)
        {
            IsEmitting = false;
        }
    }
}
