/*
 * Shows a yes/no window that explains why a recipe falls short, choosing a localized message by
 * ShortageReason and showing or hiding the shortage count. Each reason maps to one
 * ShortageTextKey. That key's member name, turned into a string by ToString, is the key looked up
 * through the LocalizationManager singleton. Only the total and card shortages display a number.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.Modal
{
    public class RecipeCardShortModalWindow : YesOrNoModalWindow
    {
        /// <summary>
        /// モーダルウィンドウのスクリプト表記
        /// </summary>
        public enum ShortageReason
        {
            /// <summary>
            /// 全体の総数
            /// </summary>
            ALL,

            /// <summary>
            /// 全体のカードの枚数
            /// </summary>
            CARD,

            /// <summary>
            /// 全体のガーディアンの枚数
            /// </summary>
            GUARDIAN,
        }

        /// <summary> モーダルウィンドウのテキスト情報 </summary>
        private enum ShortageTextKey
        {
            /// <summary> 全体の総数 </summary>
            DECK_SCENE_MODAL_RECIPE_SHORTAGE_TEXT,

            /// <summary> 全体のカード枚数 </summary>
            DECK_SCENE_MODAL_RECIPE_CARD_SHORTAGE_TEXT,

            /// <summary> 全体のガーディアン枚数 </summary>
            DECK_SCENE_MODAL_RECIPE_GUARDIAN_SHORTAGE_TEXT,
        }

        /// <summary>
        /// Receives the localized reason message.
        /// </summary>
        [SerializeField]
        private Text _shortageReasonText;

        [SerializeField]
        private Text _shortageNumText;

        /// <summary>
        /// Parent of the count display. It is shown or hidden for each reason, and the number text
        /// itself is never cleared.
        /// </summary>
        [SerializeField]
        private GameObject _shortageNumContainerGameObject;

        // ---------------------------------
        // ---- Public method
        // ---------------------------------
        public void Show(ShortageReason shortageReason, int shortageNum)
        {
            this.Show();

            // For example, CARD with shortageNum 3 shows the card-shortage message and "3".
            // GUARDIAN hides the count container, so its shortageNum is ignored and whatever
            // _shortageNumText held before stays hidden.
            switch (shortageReason)
            {
                case ShortageReason.ALL:
                    // The enum member name itself is the localization key, so renaming a
                    // ShortageTextKey member changes which text is looked up.
                    this._shortageReasonText.text = GameSingleton<LocalizationManager>.Instance.GetText(ShortageTextKey.DECK_SCENE_MODAL_RECIPE_SHORTAGE_TEXT.ToString());
                    this._shortageNumContainerGameObject.SetActive(true);
                    this._shortageNumText.text = shortageNum.ToString();
                    break;
                case ShortageReason.CARD:
                    this._shortageReasonText.text = GameSingleton<LocalizationManager>.Instance.GetText(ShortageTextKey.DECK_SCENE_MODAL_RECIPE_CARD_SHORTAGE_TEXT.ToString());
                    this._shortageNumContainerGameObject.SetActive(true);
                    this._shortageNumText.text = shortageNum.ToString();
                    break;
                case ShortageReason.GUARDIAN:
                    this._shortageReasonText.text = GameSingleton<LocalizationManager>.Instance.GetText(ShortageTextKey.DECK_SCENE_MODAL_RECIPE_GUARDIAN_SHORTAGE_TEXT.ToString());
                    // No number is written in this case; hiding the container is what keeps a
                    // stale count off the screen.
                    this._shortageNumContainerGameObject.SetActive(false);
                    break;
            }
        }
    }
}
