/*
 * A tap effect. On Play it activates itself, moves to the given anchored position and plays the
 * "Normal" animation, then deactivates when the animation ends. IsActive returns the GameObject's
 * active state.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Common.UI.Tap
{
    public class TapContainer : GameBehaviour
    {
        [SerializeField] private AnimatorHandler _animator = null;

        private RectTransform _rectTransform = null;

        private readonly Vector3 _SCALE = new Vector3(0.5f, 0.5f, 1.0f);

        private const string _ANIMATION_NAME = "Normal";

        public TapContainer() : base()
        {
        }

        public void Play(Vector2 screenPosition)
        {
            CachedGameObject.SetActive(true);

            // The RectTransform is looked up once, and the half scale is applied only at that
            // time.
            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
                _rectTransform.localScale = _SCALE;
            }

            _rectTransform.anchoredPosition = screenPosition;

            _animator.Play(_ANIMATION_NAME, () =>
            {
                CachedGameObject.SetActive(false);
            });
        }

        public bool IsActive()
        {
            return CachedGameObject.GetActive();
        }
    }
}
