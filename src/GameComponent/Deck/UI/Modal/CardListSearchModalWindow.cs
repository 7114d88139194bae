/*
 * Adds three toggles to the card search modal: include uncraftable cards, golden cards only, and
 * show dust amounts. Show stores the condition, calls the base Show, then applies each saved flag
 * without sound so the toggle animations match the condition. The public setters handle user
 * toggling and play a check on/off sound. Each setter writes the flag into UserCardSearchCondition
 * first, then plays the ToOn or ToOff animation. Only the uncraftable and golden setters then call
 * _UpdateSearchedCardNum; the dust-amount setter does not.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.Sound;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;

namespace Mana.GameComponent.Deck.UI.Modal {
    public class CardListSearchModalWindow : CardSearchModalWindow {
        // デザイナーで扱う
        [SerializeField] private AnimatorHandler _craftableToggleAnimator;
        [SerializeField] private AnimatorHandler _dustNumToggleAnimator;
        [SerializeField] private AnimatorHandler _goldenOnlyToggleAnimator;
        /// <summary>
        /// Each member's ToString() gives the animation name passed to Play, "ToOn" or "ToOff".
        /// </summary>
        private enum ToggleAnimatorTrigger {
            ToOn,
            ToOff
        }

        public UserCardSearchCondition UserCardSearchCondition { get; private set; }

        public void Show(UserCardSearchCondition userCardSearchCondition, List<CardInfo> cardInfoList)
        {
            // Assigned before the private setters run, because each of them writes into this
            // condition.
            UserCardSearchCondition = userCardSearchCondition;
            base.Show(userCardSearchCondition, cardInfoList);
            // playSE is false so that opening the window plays no check sounds while the toggles
            // are restored.
            _SetIsGoldenOnly(UserCardSearchCondition.IsGoldenOnly, false);
            _SetIsIncludedUncraftable(UserCardSearchCondition.IsIncludedUncraftable, false);
            _SetIsDisplayDustNum(UserCardSearchCondition.IsDisplayDustNum, false);
        }

        public void SetIsIncludedUncraftable(bool isIncludedUncraftable) {
            _SetIsIncludedUncraftable(isIncludedUncraftable, true);
        }

        private void _SetIsIncludedUncraftable(bool isIncludedUncraftable, bool playSE) {
            // The flag is written before the recount at the end of this method.
            UserCardSearchCondition.SetIsIncludedUncraftable(isIncludedUncraftable);
            if (isIncludedUncraftable) {
                _craftableToggleAnimator.Play(ToggleAnimatorTrigger.ToOn.ToString(), false);
            } else {
                _craftableToggleAnimator.Play(ToggleAnimatorTrigger.ToOff.ToString(), false);
            }
            if (playSE) {
                // The sound is chosen from the new state: "cmn_check_on" when turning on,
                // "cmn_check_off" when turning off.
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, isIncludedUncraftable ? "cmn_check_on" : "cmn_check_off", false, null);
            }
            _UpdateSearchedCardNum();
        }

        public void SetIsGoldenOnly(bool isGoldenOnly) {
            _SetIsGoldenOnly(isGoldenOnly, true);
        }

        private void _SetIsGoldenOnly(bool isGoldenOnly, bool playSE) {
            // The flag is written before _UpdateSearchedCardNum runs at the end of this method.
            UserCardSearchCondition.SetIsGoldenOnly(isGoldenOnly);
            if (isGoldenOnly) {
                _goldenOnlyToggleAnimator.Play(ToggleAnimatorTrigger.ToOn.ToString(), false);
            } else {
                _goldenOnlyToggleAnimator.Play(ToggleAnimatorTrigger.ToOff.ToString(), false);
            }
            if (playSE) {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, isGoldenOnly ? "cmn_check_on" : "cmn_check_off", false, null);
            }
            _UpdateSearchedCardNum();
        }

        public void SetIsDisplayDustNum(bool isDisplayDustNum) {
            _SetIsDisplayDustNum(isDisplayDustNum, true);
        }

        private void _SetIsDisplayDustNum(bool isDisplayDustNum, bool playSE) {
            // Unlike the other two setters, this one does not call _UpdateSearchedCardNum
            // afterwards.
            UserCardSearchCondition.SetIsDisplayDustNum(isDisplayDustNum);
            if (isDisplayDustNum) {
                _dustNumToggleAnimator.Play(ToggleAnimatorTrigger.ToOn.ToString(), false);
            } else {
                _dustNumToggleAnimator.Play(ToggleAnimatorTrigger.ToOff.ToString(), false);
            }
            if (playSE) {
                GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, isDisplayDustNum ? "cmn_check_on" : "cmn_check_off", false, null);
            }
        }
    }
}
