/*
 * Plays a tap effect at each new touch by polling Input every frame in Update and running a
 * two-state machine. Idle waits for touch 0 to begin, and Touched waits for a frame where that is
 * no longer true, then returns to Idle. On a touch, the first inactive TapContainer in the pool is
 * reused, or a new one is instantiated under the canvas that OnCreated loads and parents to the
 * singleton. The container is then placed by converting the touch's viewport position into canvas
 * coordinates. Effects only trigger while Camera.main exists.
 */
namespace Mana.Framework.UI
{
    using System.Collections.Generic;
    using Mana.GameComponent.Common.UI.Tap;
    using UniRx;
    using UnityEngine;

    public class TouchEffectManager : GameComponent.GameSingleton<TouchEffectManager>
    {
        private enum State
        {
            Idle,
            Touched,
        }

        #region 変数

        private RectTransform _canvasRectTransform;

        private State _state;

        private string _TOUCH_CANVAS_PREFAB = "Prefabs/Common/Tap/TapCanvas";
        private string _TOUCH_EFFECT_PREFAB = "Prefabs/Common/Tap/TapContainer";

        /// <summary>
        /// The pool only grows: containers are added when every existing one is active and are
        /// reused once they go inactive.
        /// </summary>
        private List<TapContainer> _tapContainerList = new List<TapContainer>();

        #endregion

        #region プロパティ

        #endregion

        #region デリゲート

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// This must run before the first Update, which places effects using _canvasRectTransform.
        /// </summary>
        protected override void OnCreated()
        {
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(_TOUCH_CANVAS_PREFAB));

            _canvasRectTransform = obj.GetComponent<RectTransform>();
            _canvasRectTransform.SetParent(this.CachedTransform);
        }
        #endregion

        #region プライベートメソッド

        // 複数のイベントで処理が被るので、タッチに関する処理はUpdateで処理する
        void Update()
        {
            switch (_state)
            {
                case State.Idle:
                    _StateIdle();
                    break;
                case State.Touched:
                    _StateTouched();
                    break;
            }
        }

        private void _StateIdle()
        {
            if (_IsTouch() == false)
            {
                return;
            }

            // The camera is only checked for existence here; the position math does not use it.
            var camera = Camera.main;

            if (camera == null)
            {
                return;
            }

            // Stateに関わらず、非アクティブのタップコンテナがあるか調べる
            foreach (var tapContainer in _tapContainerList)
            {
                if (tapContainer.IsActive() == false)
                {
                    _state = State.Touched;
                    _SetEffect(tapContainer, camera);
                    return;
                }
            }

            // All pooled containers are busy, so a new one is created, parented to the canvas and
            // added to the pool.
            GameObject obj = GameObject.Instantiate(Resources.Load<GameObject>(_TOUCH_EFFECT_PREFAB));

            obj.transform.SetParent(_canvasRectTransform);

            // RectTransformではなくTapContenerのGetComponentで取らないと取れない
            TapContainer tapContainer2 = obj.GetComponent<TapContainer>();

            _tapContainerList.Add(tapContainer2);
            _SetEffect(tapContainer2, camera);

            _state = State.Touched;
        }

        private void _StateTouched()
        {
            // Began lasts a single frame, so this usually returns to Idle on the next frame. Only
            // touch index 0 is considered.
            if (_IsTouch() == false)
            {
                _state = State.Idle;
            }
        }

        private void _SetEffect(TapContainer container, Camera camera)
        {
            var viewportPos = _TouchViewportPosition(camera);

            // Viewport coordinates run from 0 to 1, so subtracting 0.5 gives an offset from the
            // centre. Example: viewport (0.75, 0.5) on a canvas sized 1080x1920 gives (270, 0).
            var anchoredPosiiton = new Vector2(
                (viewportPos.x - 0.5f) * _canvasRectTransform.sizeDelta.x,
                (viewportPos.y - 0.5f) * _canvasRectTransform.sizeDelta.y
            );
            container.Play(anchoredPosiiton);
        }

        private bool _IsTouch()
        {
            var touch0Began = Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began;
            return touch0Began;
        }

        private Vector3 _TouchViewportPosition(Camera camera)
        {
            // Pixel position divided by screen size gives viewport coordinates with z set to 0.
            var screenPos = new Vector3(Input.GetTouch(0).position.x / Screen.width, Input.GetTouch(0).position.y / Screen.height, 0);

            return screenPos;
        }

        #endregion
    }
}
