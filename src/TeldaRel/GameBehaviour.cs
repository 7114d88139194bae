using UnityEngine;

namespace TeldaRel
{
    /// <summary>
    /// Base behaviour of the framework's scene objects; subclasses extend OnDestroy through base.OnDestroy().
    /// Its GameObject and (Rect)Transform are looked up once and kept.
    /// </summary>
    public abstract class GameBehaviour : MonoBehaviour
    {
        private GameObject _cachedGameObject;
        private Transform _cachedTransform;
        private RectTransform _cachedRectTransform;

        public GameObject CachedGameObject
        {
            get
            {
                if (_cachedGameObject == null)
                {
                    _cachedGameObject = gameObject;
                }
                return _cachedGameObject;
            }
        }

        public Transform CachedTransform
        {
            get
            {
                if (_cachedTransform == null)
                {
                    _cachedTransform = transform;
                }
                return _cachedTransform;
            }
        }

        /// <summary>
        /// Null when the transform is not a RectTransform.
        /// </summary>
        public RectTransform CachedRectTransform
        {
            get
            {
                if (_cachedRectTransform == null)
                {
                    _cachedRectTransform = CachedTransform as RectTransform;
                }
                return _cachedRectTransform;
            }
        }

        protected virtual void OnDestroy()
        {
        }
    }
}
