/*
 * A toggle that shows an alliance's small icon and reports changes with itself as the argument.
 * Awake prepares the icon resource store. Initialize then stores the id, looks up the sprite pair
 * for it, and sets the split-alpha image. OnValueChanged forwards to the onValueChanged event,
 * whose no-op default lets it fire with no subscribers.
 */
using System;
using DG.Tweening;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent. 
Common.Sound;
using Mana.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal.SearchRecipeCondition
{
    public class AllianceToggleForRecipeSearch : GameBehaviour
    {
        [SerializeField]
        private Image _allianceImage;

        [SerializeField]
        private Toggle _toggle;

        [SerializeField]
        private ResourceStore _allianceSmallIconResourceStore;


        public uint AllianceId { get; private set; }

        public Toggle Toggle
        {
            get { return _toggle; }
        }

        private void Awake()
        {
            _allianceSmallIconResourceStore.Initialize();
        }

        public void Initialize(uint allianceId)
        {
            AllianceId = allianceId;

            var resource = _allianceSmallIconResourceStore.GetResource(AllianceId);

            // The image object must also carry a UIImageSplitAlpha, which takes both the colour
            // sprite and the alpha sprite.
            _allianceImage.GetComponent<UIImageSplitAlpha>()
                .SetSprite(resource.Sprite,  resource.AlphaSprite);
        }

        public void OnValueChanged()
        {
            onValueChanged(this);
        }

        public event Action<AllianceToggleForRecipeSearch> onValueChanged = a => { };
    }
}
