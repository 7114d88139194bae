/*
 * A single-alliance filter toggle. UpdateView binds it to an alliance ID and icon, and turning it
 * on reports a one-element ID list to the callback given to Initialize. The icon is drawn at full
 * alpha when on and at half its base alpha when off. An on toggle is made non-interactable, so it
 * cannot be clicked off.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.UGUICustom;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.DeckEdit
{
    [RequireComponent(typeof(Toggle))]
    public class AllianceToggle : GameBehaviour
    {
        #region SerializeField
        [SerializeField]
        private Image _allianceImage;

        [SerializeField]
        private ResourceStore _allianceSmallIconResourceStore;
        #endregion

        #region Public Field
        /// <summary>
        /// Set only by UpdateView.
        /// </summary>
        public uint AllianceId { get; private set; }
        #endregion

        #region Private Field
        private Toggle _toggle;
        private System.Action<List<uint>> _onAllianceChanged;
        /// <summary>
        /// Defaults to false, so until SetIsOnSilently has run once, OnValueChanged only refreshes
        /// the icon alpha.
        /// </summary>
        private bool _isEventEnabled;
        /// <summary>
        /// Captured in Awake before any alpha change, so halving always starts from the original
        /// color rather than a value that was already halved.
        /// </summary>
        private Color _baseAllianceImageColor;
        #endregion

        public bool isOn
        {
            get { return _toggle.isOn; }
            set
            {
                _toggle.isOn = value;
            }
        }

        private void Awake()
        {
            _toggle = GetComponent<Toggle>();
            _baseAllianceImageColor = _allianceImage.color;
            // The store is initialized here, before UpdateView looks up icons in it.
            _allianceSmallIconResourceStore.Initialize();
        }

        public void Initialize(ToggleGroup toggleGroup, System.Action<List<uint>> onAllianceChanged, float scale = 1.0f)
        {
            _toggle.group = toggleGroup;
            _onAllianceChanged = onAllianceChanged;

            // Multiplies the current local scale of every active child Image and RawImage,
            // including any on this object. Calls compound: scale 0.8 applied twice gives 0.64.
            GetComponentsInChildren<Image>().ToList().ForEach(image =>
            {
                Vector3 localScale = image.rectTransform.localScale;
                image.rectTransform.localScale = localScale * scale;
            });
            GetComponentsInChildren<RawImage>().ToList().ForEach(image =>
            {
                Vector3 localScale = image.rectTransform.localScale;
                image.rectTransform.localScale = localScale * scale;
            });
        }

        public void UpdateView(uint allianceId)
        {
            AllianceId = allianceId;

            Mana.GameComponent.Common.Resource resource = _allianceSmallIconResourceStore.GetResource(AllianceId);
            // The icon image must carry a UIImageSplitAlpha component.
            _allianceImage.GetComponent<UIImageSplitAlpha>().SetSprite(resource.Sprite, resource.AlphaSprite);
        }

        public void SetIsOnSilently(bool isOn)
        {
            _isEventEnabled = false;
            _toggle.isOn = isOn;
            _isEventEnabled = true;

            // Repaints explicitly, which also covers the case where the assignment did not change
            // the value.
            _UpdateImageAlpha();
        }

        public List<uint> GetAllianceIdList()
        {
            return new List<uint>{AllianceId};
        }

        #region UGUI Event
        public void OnValueChanged()
        {
            // Alpha is updated before the flag check, so silent changes still repaint the icon.
            _UpdateImageAlpha();

            if (!_isEventEnabled)
            {
                return;
            }

            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_button_1");
            // An on toggle cannot be pressed again; an off one becomes pressable.
            _toggle.interactable = !isOn;

            if (!isOn)
            {
                return;
            }

            _onAllianceChanged(GetAllianceIdList());
        }
        #endregion

        #region Private Method
        private void _UpdateImageAlpha()
        {
            Color color = _baseAllianceImageColor;
            if (isOn)
            {
                // Fully opaque when on, whatever the base alpha is; for example, a base alpha of
                // 0.8 becomes 1 on and 0.4 off.
                _allianceImage.color = new Color(color.r, color.g, color.b, 1);
            }
            else
            {
                _allianceImage.color = new Color(color.r, color.g, color.b, color.a / 2);
            }
        }
        #endregion
    }
}
