/*
 * Destroys the whole GameObject whenever this component or its object is disabled.
 */
using UnityEngine;

namespace Mana.GameComponent.Common
{
    public class DestroyOnDisable : MonoBehaviour
    {
        void OnDisable()
        {
            Destroy(gameObject);
        }
    }
}
