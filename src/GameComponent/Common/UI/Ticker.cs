/*
 * Scrolls a localized text across its parent in an endless linear loop. Start and Run both stop
 * any running _PlayStart coroutine and start a new one; Run first replaces the text by key. The
 * coroutine waits until the text is localized, rewinds and kills the previous tween, and waits a
 * frame. It then tweens the text leftward by the parent width plus the text's own width.
 */
using System.Collections;
using DG.Tweening;
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Common.UI
{
    [RequireComponent(typeof(TextLocalization))]
    public class Ticker : GameBehaviour
    {
        [SerializeField]
        [Tooltip("親オブジェクトの長さ + テキストの長さをVelocity量で割った時間だけティッカーが流れるのに時間がかかる")]
        private float _velocity = 100f;
        [SerializeField]
        private RectTransform _parentRectTransform;

        private IEnumerator _playingCoroutine;
        private TextLocalization _textLocalization;
        private TextLocalization TextLocalization
        {
            get
            {
                if (_textLocalization == null)
                {
                    _textLocalization = GetComponent<TextLocalization>();
                }
                return _textLocalization;
            }
        }

        private Tweener _loopingTweener;

        private void Start()
        {
            if (_playingCoroutine != null)
            {
                StopCoroutine(_playingCoroutine);
            }
            _playingCoroutine = _PlayStart();
            StartCoroutine(_playingCoroutine);
        }

        public void Run(string textKey, params string[] args)
        {
            TextLocalization.ReplaceTextByKey(textKey, args);
            if (_playingCoroutine != null)
            {
                StopCoroutine(_playingCoroutine);
            }
            _playingCoroutine = _PlayStart();
            StartCoroutine(_playingCoroutine);
        }

        /// <summary>
        /// Example: a parent width of 600, a text width of 400 and a velocity of 100 give a
        /// 1000-unit move to x = -1000 over 10 seconds. SetLoops(-1) repeats it forever.
        /// </summary>
        private IEnumerator _PlayStart()
        {
            while (TextLocalization.IsLocalized == false)
            {
                yield return null;
            }

            if (_loopingTweener != null)
            {
                // Rewind returns the text to where the old tween started before Kill, so the new
                // tween begins from that position.
                _loopingTweener.Rewind();
                _loopingTweener.Kill();
            }

            // Lets one frame pass between the text change and the reading of sizeDelta below.
            yield return null;

            RectTransform rectTransform = (RectTransform)CachedTransform;
            float moveDistance = _parentRectTransform.sizeDelta.x + rectTransform.sizeDelta.x;
            var duration = moveDistance / this._velocity;
            var distanceX = -moveDistance;
            _loopingTweener = rectTransform.DOAnchorPos(new Vector2(distanceX, rectTransform.anchoredPosition.y), duration).SetEase(Ease.Linear).SetLoops(-1);

            yield return null;
        }
    }
}
