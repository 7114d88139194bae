/*
 * Wires the in-battle menu button, menu modal, retire confirmation and effect-setting pulldown
 * into one flow, and must be set up by Initialize before any other member is used. Initialize
 * subscribes the handlers, decides whether retiring is forbidden and whether rank point changes
 * are hidden, loads the stored effect setting, and passes all of it to the menu modal. From then
 * on the menu button opens the modal, and Retire opens the confirmation, whose OK hides both
 * windows, plays a sound and gives up the battle for the local user. The pulldown writes the
 * chosen effect id back to preferences and refreshes the modal's label.
 */
using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Chat;
using Mana.GameComponent.Battle.UI.Menu;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Repository.MasterData;
using Mana.Service;
using PreferenceAccessor;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// メニュー制御.
	/// </summary>
	public class MenuController
        : GameBehaviour
    {
        /// <summary>
        /// The four serialized windows are assigned in the Unity inspector, and Initialize
        /// dereferences every one of them, so none may be left empty.
        /// </summary>
        [SerializeField]
        private MenuContainer _menuContainer;

        [SerializeField]
        private MenuModalWindow _menuWindowModal;

        [SerializeField]
        private BattleConfirmModalWindow _battleConfirmWindowModal;

        [SerializeField]
        private EffectSettingPulldownModalWindow _effectSettingPulldownModalWindow;

        /// <summary>
        /// Both references are set only by Initialize; ExecuteRetire and ChangeOpponentChatSettings
        /// read them later.
        /// </summary>
        private BattleInfo _battleInfo;

        private BattleUI _battleUI;

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="battleInfo">バトル情報.</param>
        public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
        {
            _battleInfo = battleInfo;
            _battleUI = battleUI;
            // Each call adds these handlers again, so calling Initialize a second time makes every
            // event run its handler twice, for example two GiveUp calls per OK.
            _menuContainer.onMenuClicked += ShowMenuModal;
            _menuWindowModal.onOpponentChatChanged += ChangeOpponentChatSettings;
            _menuWindowModal.onRetired += ShowRetireConfirmModal;
            _menuWindowModal.onEffectSettingClicked += _OnEffectSettingClicked;
            _battleConfirmWindowModal.onOkClicked += ExecuteRetire;
            _battleConfirmWindowModal.onCancelClicked += HideRetireConfirmModal;
            // 逃げるを禁止するか否か.
            var isRetireProhibition = false;
            // Only event battles can forbid retiring, and only when a user event match is current
            // at the JST time; if there is none, retiring stays allowed.
            if (_battleInfo.Type == BattleType.EventBattle)
            {
                var eventMatchService = _battleUI.ServiceManager.EventMatchService;
                var userEventMatch = eventMatchService.GetCurrentUserEventMatch(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
                if (userEventMatch != null)
                {
                    // The user's match record holds only the event id, so the event definition is
                    // looked up again to read its type.
                    var eventMatch = _battleUI.ServiceManager.EventMatchService.GetEventMatchModel(userEventMatch.GetModel().EventId);
                    // 3回試練の場合、逃げるを禁止する.
                    if (eventMatch.EventMatchType == Mana.Model.EventMatch.EventMatchType.THREE_TIMES_LOSE_END)
                    {
                        isRetireProhibition = true;
                    }
                }
            }
            // Both windows are initialized before the pulldown and menu modal are configured
            // below.
            _menuContainer.Initialize();
            _battleConfirmWindowModal.Initialize();


            // 演出設定のPulldown初期化.
            var effectSettings = new List<uint>();
            // Every EffectSetting enum member becomes one pulldown option, with its numeric value
            // used as the option id.
            foreach (EffectSetting e in Enum.GetValues(typeof(EffectSetting)))
            {
                effectSettings.Add((uint)e);
            }
            // The stored setting defaults to 0 when the key is absent; the same key is written in
            // the Yes callback and read again by _OnEffectSettingClicked.
            var currentValue = PreferenceAccessor.PreferenceAccessor.Instance.GetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), 0);
            _effectSettingPulldownModalWindow.Initialize(effectSettings.ToArray(), (uint)currentValue);
            // A null cell means nothing was chosen, so the preference and label stay unchanged,
            // but the pulldown is still hidden.
            _effectSettingPulldownModalWindow.OnYesObservable().Subscribe(rollItemListCell =>
                {
                    if (rollItemListCell != null)
                    {
                        PreferenceAccessor.PreferenceAccessor.Instance.SetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), (int)rollItemListCell.Id);
                        _menuWindowModal.UpdateEffectSettingText(rollItemListCell.Text);
                    }
                    _effectSettingPulldownModalWindow.Hide();
                }
            );


            // Guardian models are built for both sides from the users' guardian ids so that the
            // menu modal can show them.
            var guardianRepository = _battleUI.ServiceManager.GuardianRepository;
            var guardian = guardianRepository.CreateById(_battleInfo.SelfUser.GuardianId);
            var enemyGuardian = guardianRepository.CreateById(_battleInfo.OpponentUser.GuardianId);
            // ランクポイント変動を禁止するか否か.
            var isRankPointChangeProhibition = false;
            // ランクバトル中の場合、ランクポイント変動を禁止する.
            if (_battleInfo.Type == BattleType.RankBattle)
            {
                // The rank match is looked up at the current JST time, and only an ELO rate match
                // turns on the flag that forbids rank point changes.
                var rankMatch = _battleUI.ServiceManager.RankMatchService.CurrentOpendRankMatch(GameSingleton<TimeManager>.Instance.GetCurrentJSTTime());
                // ELOレートマッチの場合、ランクポイント変動を禁止する.
                isRankPointChangeProhibition = rankMatch.IsELORateRankMatch();
            }
            // The label for the current effect setting comes from the pulldown, so the pulldown
            // has to be initialized before this call.
            _menuWindowModal.Initialize(battleInfo.Type, battleInfo.SelfUser, battleInfo.OpponentUser, guardian, enemyGuardian, _battleInfo.InitParam.OptionalEnemyAllianceId, isRankPointChangeProhibition, _battleInfo.OpponentStartingWinNum, _battleInfo.OpponentStartingLoseNum, isRetireProhibition, _effectSettingPulldownModalWindow.GetTextByItemId((uint)currentValue));
        }

        /// <summary>
        /// This is the handler for the menu button's click event.
        /// </summary>
        public void ShowMenuModal()
        {
            _menuWindowModal.Show();
        }

        /// <summary>
        /// The modal's Retire event shows the confirmation instead of quitting at once.
        /// </summary>
        public void ShowRetireConfirmModal()
        {
            _battleConfirmWindowModal.Show();
        }

        public void HideRetireConfirmModal()
        {
            _battleConfirmWindowModal.Hide();
        }

        /// <summary>
        /// The order is: close both windows, play the retire sound, then call GiveUp with the local
        /// user's id so that the local side loses.
        /// </summary>
        public void ExecuteRetire()
        {
            _battleConfirmWindowModal.Hide();
            _menuWindowModal.Hide();
            TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(
                GameAudioManager.BankType.SE_Common,
                "btl_038_battle_retired",
                false,
                null
            );

            SceneSingleton<BattleSceneController>.Instance.GiveUp(_battleInfo.SelfUser.UserId);
        }

        /// <summary>
        /// isOn comes from the modal's opponent-chat toggle and turns the opponent's chat balloon
        /// messages on or off.
        /// </summary>
        public void ChangeOpponentChatSettings(bool isOn)
        {
            ChatBalloon chatBalloon = _battleUI.GetChatController().GetOpponentChatBalloon();
            chatBalloon.SetOpponentMessageEnabled(isOn);
        }

        /// <summary>
        /// The menu button itself lives in the container and is shown or hidden separately from the
        /// modal.
        /// </summary>
        public void ShowMenuButton()
        {
            _menuContainer.Show();
        }

        public void ShowMenuButtonWithoutAnimation()
        {
            _menuContainer.ShowWithoutAnimation();
        }

        public void HideMenuButton()
        {
            _menuContainer.Hide();
        }
        /// <summary>
        /// 守護者が変わる場合の処理.
        /// </summary>
        public void ChangeGuardian(GuardianModel guardianModel, bool isSelf)
        {
            _menuWindowModal.ChangeGuardian(guardianModel, isSelf);
        }


        /// <summary>
        /// The pulldown is reset to the stored value before it opens, so an earlier choice that was
        /// not confirmed does not stay selected.
        /// </summary>
        private void _OnEffectSettingClicked()
        {
            _effectSettingPulldownModalWindow.SetCurrent((uint)PreferenceAccessor.PreferenceAccessor.Instance.GetInt(PlayerPreferenceKey.BattleEffectSettings.ToString(), 0));
            _effectSettingPulldownModalWindow.Show();
        }
    }
}
