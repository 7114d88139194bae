// Stand-in for UnityEngine.UI controls (Unity UI, not rebuilt): Selectable, Button, Toggle, ToggleGroup, InputField, Scrollbar, Slider, ScrollRect hold their values and fire their events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState
        {
            Normal,
            Pressed,
            Disabled
        }

        private bool _interactable = true;

        public Graphic targetGraphic { get; set; }

        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public bool interactable
        {
            get { return _interactable; }
            set
            {
                _interactable = value;
                DoStateTransition(value ? SelectionState.Normal : SelectionState.Disabled, false);
            }
        }

        /// <summary>
        /// Only the local flag counts; Unity also returns false when a parent CanvasGroup blocks
        /// interaction.
        /// </summary>
        public virtual bool IsInteractable()
        {
            return _interactable;
        }

        /// <summary>
        /// No tint, sprite swap or animation happens here; Unity applies the transition to
        /// targetGraphic.
        /// </summary>
        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any pointer button presses here; Unity ignores all but the left button.
            if (IsInteractable())
            {
                DoStateTransition(SelectionState.Pressed, false);
            }
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            DoStateTransition(IsInteractable() ? SelectionState.Normal : SelectionState.Disabled, false);
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _onClick; }
            set { _onClick = value; }
        }

        /// <summary>A click on an active, interactable button fires onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The button pressed is not checked, so any click fires onClick; Unity answers only
            // the left button.
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null)
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        private void Set(bool value, bool sendCallback)
        {
            // Switching a group's last toggle off by code works here; Unity's Set keeps it on when
            // its active group disallows switch-off.
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (_group != null && _isOn)
            {
                _group.NotifyToggleOn(this);
            }
            if (graphic != null)
            {
                // Always instant here; Unity's default Fade transition takes a tenth of a second.
                graphic.CrossFadeAlpha(_isOn ? 1f : 0f, 0f, true);
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(_isOn);
            }
        }

        /// <summary>A click turns the toggle over, unless its group forbids switching the last one off.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            if (_isOn && _group != null && !_group.allowSwitchOff && !_group.ActiveToggles().Any(t => t != this))
            {
                return;
            }
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            // A toggle outside the group is not rejected; Unity throws ArgumentException for it.
            foreach (Toggle t in _toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.isOn = false;
                }
            }
        }

        public IEnumerable<Toggle> ActiveToggles()
        {
            return _toggles.Where(t => t.isOn).ToArray();
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        private string _text = string.Empty;

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnValidateInput onValidateInput;

        public int characterLimit { get; set; }
        public TouchScreenKeyboardType keyboardType { get; set; }
        /// <summary>Whether the field has the focus (ActivateInputField gives it, DeactivateInputField takes it).</summary>
        public bool isFocused { get; private set; }
        public Text textComponent { get; set; }

        /// <summary>Setting the text cuts it to the character limit, shows it and fires onValueChanged when it changed.</summary>
        public string text
        {
            get { return _text; }
            set
            {
                // onValidateInput is not applied here; Unity runs each character of set text
                // through it.
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit)
                {
                    v = v.Substring(0, characterLimit);
                }
                if (v == _text)
                {
                    return;
                }
                _text = v;
                if (textComponent != null)
                {
                    textComponent.text = v;
                }
                onValueChanged.Invoke(v);
            }
        }

        public void ActivateInputField()
        {
            // Focus comes at once; Unity gives it on the following frame's update.
            isFocused = true;
        }

        public void DeactivateInputField()
        {
            isFocused = false;
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float _value;

        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (v == _value)
                {
                    return;
                }
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v == _value)
                {
                    return;
                }
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum ScrollbarVisibility
        {
            Permanent,
            AutoHide
        }

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 _normalizedPosition = new Vector2(0f, 1f);

        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public float scrollSensitivity = 1f;
        public ScrollbarVisibility verticalScrollbarVisibility;

        public Vector2 velocity { get; set; }

        public Vector2 normalizedPosition
        {
            get { return _normalizedPosition; }
            set
            {
                // The content is not moved and onValueChanged fires at once; Unity moves the
                // content and raises the event in its late update.
                if (value == _normalizedPosition)
                {
                    return;
                }
                _normalizedPosition = value;
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return _normalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return _normalizedPosition.y; }
            set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
