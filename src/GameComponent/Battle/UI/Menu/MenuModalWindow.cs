/*
 * Battle menu modal that fills the two character panels, restores the opponent-chat toggle from
 * saved preferences and turns its button presses into events. Initialize must run before use: it
 * sets both panels, forwards toggle changes to onOpponentChatChanged and sets the effect-setting
 * label. The retire and effect-setting handlers just raise their events, and the subscribers
 * decide what happens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.GameComponent.Common.UI;
using PreferenceAccessor;

namespace Mana.GameComponent.Battle.UI.Menu
{
    public class MenuModalWindow : ModalWindow
    {
        //--------------------------------------------------
        // Event
        //--------------------------------------------------
        public event Action onRetired = () => { };
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does nothing
        /// instead of throwing.
        /// </summary>
        public event Action<bool> onOpponentChatChanged = isChecked => { };
        public event Action onEffectSettingClicked = () => { };

        //--------------------------------------------------
        // Fields
        //--------------------------------------------------

        [SerializeField] private MenuModalCharacterArea _myCharacterArea;
        [SerializeField] private MenuModalCharacterArea _enemyCharacterArea;
        [SerializeField] private ToggleButton _toggleButton;
        [SerializeField] private Text _effectSettingText;

        /// <summary>
        /// This is taken from the shared PreferenceAccessor instance during Initialize and is null
        /// before that.
        /// </summary>
        private IPreferenceAccessor _pref;

        //-------------------------------------------------
        // Method
        //-------------------------------------------------

        /// <summary>
        /// 各キャラ情報表示エリアの情報を更新
        /// </summary>
        /// <param name="battleType"></param>
        /// <param name="selfUser"></param>
        /// <param name="opponentUser"></param>
        /// <param name="selfGuardianModel"></param>
        /// <param name="opponentGuardianModel"></param>
        /// <param name="optionEnemyAllianceId"></param>
        /// <param name="isViewRanking"></param>
        /// <param name="opponentWinNum"></param>
        /// <param name="opponentLoseNum"></param>
        /// <param name="shouldShowWinLoseNum"></param>
        /// <param name="effectSettingText"></param>
        public void Initialize(BattleType battleType, BattleUser selfUser, BattleUser opponentUser, GuardianModel selfGuardianModel, GuardianModel opponentGuardianModel, uint optionEnemyAllianceId, bool isViewRanking,
            int opponentWinNum, int opponentLoseNum, bool shouldShowWinLoseNum, string effectSettingText)
        {
            // The ModalWindow setup runs before the panels are filled.
            base.Initialize();

            _myCharacterArea.SetUserData(battleType, selfUser, isViewRanking);
            // Only the opponent panel gets the win/loss counts and the flag; the self panel uses
            // the defaults, which hide that text.
            _enemyCharacterArea.SetUserData(battleType, opponentUser, isViewRanking, opponentWinNum, opponentLoseNum, shouldShowWinLoseNum);
            _myCharacterArea.SetGuardianData(selfGuardianModel);
            // An optionEnemyAllianceId of 0 keeps the opponent guardian's own alliance symbol.
            _enemyCharacterArea.SetGuardianData(opponentGuardianModel, optionEnemyAllianceId);

            _pref = PreferenceAccessor.PreferenceAccessor.Instance;
            // Inside the class the event name is its delegate, so this adds the handlers
            // subscribed at this moment. Handlers added to onOpponentChatChanged after Initialize
            // are not reached through the toggle.
            _toggleButton.onChanged += onOpponentChatChanged;
            // The toggle starts from the saved BattleChatEnabled preference, with true passed as
            // the fallback.
            _toggleButton.Initialize(_pref.GetBool(PlayerPreferenceKey.BattleChatEnabled.ToString(), true));
            UpdateEffectSettingText(effectSettingText);
        }

        /// <summary>
        /// 設定ボタンテキストを更新
        /// </summary>
        /// <param name="text"></param>
        public void UpdateEffectSettingText(string text)
        {
            _effectSettingText.text = text;
        }

        /// <summary>
        /// 退却ボタン押下時に呼ばれるハンドラ
        /// </summary>
        public void ClickRetireButton()
        {
            onRetired();
        }

        /// <summary>
        /// 設定ボタン押下時に呼ばれるハンドラ
        /// </summary>
        public void ClickEffectSettingButton()
        {
            onEffectSettingClicked();
        }

        /// <summary>
        /// ガーディアン変更
        /// </summary>
        /// <param name="guardianModel">ガーディアンModel</param>
        /// <param name="isSelf">true:自分　false:相手</param>
        public void ChangeGuardian(GuardianModel guardianModel, bool isSelf)
        {
            if (isSelf)
            {
                // This passes no alliance id, so the default 0 applies and the symbol always
                // follows the new model's AllianceId, for the opponent panel too.
                _myCharacterArea.SetGuardianData(guardianModel);
            }
            else
            {
                _enemyCharacterArea.SetGuardianData(guardianModel);
            }
        }
    }
}
