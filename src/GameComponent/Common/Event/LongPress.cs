/*
 * Detects long presses on UI elements. Pointer down starts a timer that Update advances each
 * frame. Once the time exceeds _delay, the begin event fires once and the update event fires every
 * frame after that. Pointer up or exit ends the press; the end event fires only if begin already
 * fired, and then the state is cleared. Every listener receives the component itself and can read
 * DeltaTime and PointerEventData.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Mana.GameComponent.Common.Event
{

    /// <summary>
    /// A concrete serializable subclass, so the events can be assigned in the inspector.
    /// </summary>
    [System.Serializable]
    public class LongPressEvent : UnityEvent<LongPress>
    {
    }

    public class LongPress : GameBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerExitHandler
    {
        /// <summary>
        /// Hold time in seconds before the begin event fires.
        /// </summary>
        [SerializeField]
        private float _delay = 0.5f;
        [SerializeField]
        private LongPressEvent _onBeginLongPress;
        [SerializeField]
        private LongPressEvent _onUpdateLongPress;
        [SerializeField]
        private LongPressEvent _onEndLongPress;

        private float _deltaTime;
        private bool _isPress;
        private float _startDeltaTime;
        private bool _isBegin;
        private PointerEventData _pointerEventData;

        public float DeltaTime
        {
            get {
                return _deltaTime;
            }
        }

        public PointerEventData PointerEventData
        {
            get
            {
                return _pointerEventData;
            }
        }

        void Update()
        {
            if(_isPress)
            {
                _deltaTime += Time.deltaTime;

                // The comparison is strict; with the 0.5 second default at 60 fps, begin fires on
                // roughly the thirty-first frame, and the update event fires on that same frame.
                if(_deltaTime > _delay)
                {
                    if (!_isBegin)
                    {
                        _onBeginLongPress.Invoke(this);
                        _isBegin = true;
                    }
                    _onUpdateLongPress.Invoke(this);
                }
            }
        }

        #region IPointerDownHandler
        public void OnPointerDown(PointerEventData data)
        {
            _Clear();

            _isPress = true;
            // The timer starts from this frame's deltaTime rather than zero, so the press frame
            // counts toward the delay.
            _deltaTime = Time.deltaTime;
            _pointerEventData = data;
        }
        #endregion

        #region IPointerExitHandler
        public void OnPointerExit(PointerEventData data)
        {
            _pointerEventData = data;
            // Leaving the element ends the press even while the pointer is still held down.
            _End();
        }
        #endregion

        #region IPointerUpHandler
        public void OnPointerUp(PointerEventData data)
        {
            _pointerEventData = data;
            _End();
        }
        #endregion

        private void _End()
        {
            if (_isBegin)
            {
                // Fired before _Clear, so end listeners still see the final DeltaTime and
                // PointerEventData, which are reset right after.
                _onEndLongPress.Invoke(this);
            }
            _Clear();
        }

        private void _Clear()
        {
            _isPress = false;
            _deltaTime = 0f;
            _isBegin = false;
            _pointerEventData = null;
        }
    }
}
