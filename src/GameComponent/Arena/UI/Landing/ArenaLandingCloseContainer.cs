/*
 * Shows the arena entry options for a player who is not in a challenge. Arena-chip entry is
 * enabled only when the player holds enough chips, and gem entry stays disabled until
 * SetGemEntryFee supplies its price. Open and Close switch the object on or off without animation
 * and run their callbacks at once. Both entry buttons report clicks through events.
 */
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Library;
using Mana.Library.Animation;
using static Mana.Model.Config;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Landing
{
    public class ArenaLandingCloseContainer : GameBehaviour
    {
        #region Attribute

        [SerializeField]
        private PatternButton _enterByGemButton;

        [SerializeField]
        private PatternButton _enterByArenaChipButton;

        [SerializeField]
        private Text _gemEntryFeeText;

        [SerializeField]
        private Text _arenaChipEntryFeeText;

        #endregion


        #region Property

        public event Action onEnterByGemButtonClicked = () => {};
        public event Action onEnterByArenaChipButtonClicked = () => {};

        #endregion


        #region Public Method

        public void Open(int arenaChipPossessionNum, Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(true);

            _arenaChipEntryFeeText.text = Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE.ToString();
            // Holding exactly the entry fee enables the button; one chip fewer leaves it disabled.
            _enterByArenaChipButton.SetButtonEnabled(arenaChipPossessionNum >= Mana.Model.Config.Arena.ARENA_CHIP_ENTRY_FEE);

            // Gem entry starts disabled with a blank price, because its fee arrives separately
            // through SetGemEntryFee.
            _enterByGemButton.SetButtonEnabled(false);
            _gemEntryFeeText.text = string.Empty;

            CallbackUtil.Run(onAnimationEnd);
        }

        public void Close(Action onAnimationEnd = null)
        {
            CachedGameObject.SetActive(false);

            CallbackUtil.Run(onAnimationEnd);
        }

        public void SetGemEntryFee(int gemEntryFee)
        {
            _enterByGemButton.SetButtonEnabled(true);
            _gemEntryFeeText.text = gemEntryFee.ToString();
        }


        public void OnEnterByGemButtonClicked()
        {
            onEnterByGemButtonClicked();
        }

        public void OnEnterByArenaChipButtonClicked()
        {
            onEnterByArenaChipButtonClicked();
        }

        #endregion
    }
}
