/*
 * Sets the gacha screen header. A ticker message and a pair of title texts, one Japanese and one
 * English, are filled from localization keys. Initialize sets the opening ticker and titles. Each
 * ChangeFor method then swaps both titles together for one gacha kind, using a ruby key for the
 * Japanese text and a plain key for the English text. The three Set methods pass any format
 * arguments straight through to the ticker or the localized text.
 */
using Mana.GameComponent.Common.UI.UGUICustom;
using UnityEngine;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaHeaderContainer : GameBehaviour
    {
        [SerializeField]
        private TextLocalization _titleJpText;

        [SerializeField]
        private TextLocalization _titleEnText;

        [SerializeField]
        private Mana.GameComponent.Common.UI.Ticker _ticker;

        /// <summary>
        /// The ticker is started only here; later title changes leave the ticker running with this
        /// initial message.
        /// </summary>
        public void Initialize()
        {
            SetTickerText("GACHA_SCENE_TICKER");
            SetTitleJpText("GACHA_SCENE_TITLE_INITIALIZE_JP");
            SetTitleEnText("GACHA_SCENE_TITLE_INITIALIZE_EN");
        }

        /// <summary>
        /// The free and paid variants differ only in their key pairs and leave the ticker as it is.
        /// </summary>
        public void ChangeForFreeGacha()
        {
            SetTitleJpText("GACHA_SCENE_TITLE_FREE_GACHA_RUBY");
            SetTitleEnText("GACHA_SCENE_TITLE_FREE_GACHA");
        }

        public void ChangeForPaidGacha()
        {
            SetTitleJpText("GACHA_SCENE_TITLE_PAID_GACHA_RUBY");
            SetTitleEnText("GACHA_SCENE_TITLE_PAID_GACHA");
        }

        public void ChangeForPaidEventGacha()
        {
            SetTitleJpText("GACHA_SCENE_TITLE_PAID_EVENT_GACHA_RUBY");
            SetTitleEnText("GACHA_SCENE_TITLE_PAID_EVENT_GACHA");
        }

        public void ChangeForPaidSpecialGacha()
        {
            SetTitleJpText("GACHA_SCENE_TITLE_PAID_SPECIAL_GACHA_RUBY");
            SetTitleEnText("GACHA_SCENE_TITLE_PAID_SPECIAL_GACHA");
        }

        public void ChangeForPaidPremiumGacha()
        {
            SetTitleJpText("GACHA_SCENE_TITLE_PAID_PREMIUM_GACHA_RUBY");
            SetTitleEnText("GACHA_SCENE_TITLE_PAID_PREMIUM_GACHA");
        }

        /// <summary>
        /// The args are format values for the localized text. Calling this again restarts the
        /// ticker with the new key.
        /// </summary>
        public void SetTickerText(string textKey, params string[] args)
        {
            _ticker.Run(textKey, args);
        }

        public void SetTitleJpText(string jpTextKey, params string[] args)
        {
            _titleJpText.ReplaceTextByKey(jpTextKey, args);
        }

        public void SetTitleEnText(string enTextKey, params string[] args)
        {
            _titleEnText.ReplaceTextByKey(enTextKey, args);
        }
    }
}
