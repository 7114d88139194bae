/*
 * A toggle that stands for every alliance at once. When the user turns it on, it reports a list
 * holding every AllianceType value as a uint ID to the callback given to Initialize.
 * SetIsOnSilently changes its state without reporting.
 */
using Mana.Model.Card;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.DeckEdit
{
    [RequireComponent(typeof(Toggle))]
    public class AllianceAllToggle : GameBehaviour
    {
        #region SerializeField
        [SerializeField]
        private Text _labelText;
        #endregion

        #region Private Field
        private Toggle _toggle;
        /// <summary>
        /// Must be set through Initialize before a user turns the toggle on, because OnValueChanged
        /// invokes it without a null check.
        /// </summary>
        private System.Action<System.Collections.Generic.List<uint>> _onValueChanged;
        /// <summary>
        /// True by default so user changes report; it is false only inside SetIsOnSilently.
        /// </summary>
        private bool _isEventEnabled = true;
        #endregion

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
        }

        public bool isOn
        {
            get { return _toggle.isOn; }
            set
            {
                _toggle.isOn = value;
            }
        }

        public void Initialize(ToggleGroup toggleGroup, System.Action<System.Collections.Generic.List<uint>> onValueChanged)
        {
            _toggle.group = toggleGroup;
            _onValueChanged = onValueChanged;
        }

        public void UpdateView(string labelText)
        {
            _labelText.text = labelText;
        }

        public void SetIsOnSilently(bool isOn)
        {
            // The flag is cleared around the assignment, so any OnValueChanged raised by the
            // toggle returns early.
            _isEventEnabled = false;
            _toggle.isOn = isOn;
            _isEventEnabled = true;
        }

        public System.Collections.Generic.List<uint> GetAllianceIdList()
        {
            System.Collections.Generic.List<uint> idList = new System.Collections.Generic.List<uint>();
            // Each enum value is cast to uint, in the order Enum.GetValues returns them, sorted by
            // underlying value.
            foreach (AllianceType type in System.Enum.GetValues(typeof(AllianceType)))
            {
                idList.Add((uint)type);
            }
            return idList;
        }

        #region UGUI Event
        public void OnValueChanged()
        {
            if (!_isEventEnabled)
            {
                return;
            }
            // Turning the toggle off reports nothing.
            if (!isOn)
            {
                return;
            }

            _onValueChanged(GetAllianceIdList());
        }
        #endregion
    }
}
