using UnityEngine;

namespace TeldaRel
{
    /// <summary>
    /// Base behaviour of the framework's scene objects; subclasses extend OnDestroy through base.OnDestroy().
    /// </summary>
    public abstract class GameBehaviour : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
        }
    }
}
