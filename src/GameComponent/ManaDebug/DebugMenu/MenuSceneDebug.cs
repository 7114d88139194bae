/*
 * Builds a debug menu for the main menu scene that plays sounds by name, shows purchase state,
 * inspects and resets the review prompts, and forces mission progress. SetupDebugMenu registers
 * labels, buttons and input fields. Their callbacks read missions from the MissionManager
 * singleton, change the counts, and pass each changed mission to _SaveUserMission. That method
 * stores the mission, commits a transaction and then runs the achievement process. _debugState
 * decides what _DrawDebugMenuOnGUI shows: either the inherited menu, or in Review a scroll view
 * whose header holds the review buttons. A shared SerialDisposable keeps only one save chain
 * subscribed at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana;
using Mana.Framework.Exception;
using Mana.MasterContext;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.MainMenu.Controller;
using Mana.Framework.UI;
using Mana.Model.Mission;
using Mana.Model.Story;
using Mana.Model.PlayerData;
using Mana.Repository.PlayerData;
using Mana.Scene.Mission.Manager;
using Mana.Service.Sakasho.Purchase;
using TeldaRel;
using UnityEngine;
using UniRx;
using MIDEFEN.Repository;

namespace Mana.GameComponent.ManaDebug.DebugMenu
{
    public class MenuSceneDebug : CommonSceneDebug
    {
        public MenuSceneDebug() {}

        /// <summary>
        /// Review replaces the normal menu with the review panel, and the panel's back action
        /// returns to None.
        /// </summary>
        enum MenuDebugState
        {
            None,
            Review,
        }

        private MenuDebugState _debugState;
        /// <summary>
        /// Fetched once in SetupDebugMenu; every save goes through it, so saving only works after
        /// setup has run.
        /// </summary>
        private UserMissionRepository _userMissionRepository;

        /// <summary>
        /// Holds the pending commit-and-achievement chain. Assigning a new chain disposes the
        /// previous one, so a save started while another is pending drops the earlier subscription.
        /// </summary>
        private SerialDisposable _missionSaveSubscription = new SerialDisposable ();

        protected override void SetupDebugMenu()
        {
            base.SetupDebugMenu ();
            _userMissionRepository = UserMissionRepository.GetRepository (MasterContextMap.Default);
            // Ties the serial holder to this component, so a pending chain is disposed together
            // with it.
            _missionSaveSubscription.AddTo (this);

            AddLabel ("Sound / Power Gem / Review ");
            // The name is classified by substring in a fixed order. A name containing both "bgm_"
            // and "_vo_" therefore plays as BGM. "bgm_maintitle" alone uses the bundle bank, and a
            // name matching no prefix plays as a common sound effect.
            AddInputField ("Play Sound", (string input) => {
                var bankType = GameAudioManager.BankType.SE_Common;
                if (input.Contains ("bgm_")) {
                    bankType = GameAudioManager.BankType.BGM_Common;
                    if (input == "bgm_maintitle") {
                        bankType = GameAudioManager.BankType.BGM_Bundle;
                    }
                    Singleton<GameAudioManager>.Instance.PlayBGM (bankType, input);
                } else if (input.Contains ("_vo_")) {
                    bankType = GameAudioManager.BankType.VOICE_Common;
                    Singleton<GameAudioManager>.Instance.PlayVoice (bankType, input);
                } else if (input.Contains ("jing_")) {
                    bankType = GameAudioManager.BankType.BGM_Common;
                    Singleton<GameAudioManager>.Instance.PlayJingle (bankType, input, true);
                } else {
                    bankType = GameAudioManager.BankType.SE_Common;
                    Singleton<GameAudioManager>.Instance.PlaySE (bankType, input);
                }
            });

            AddButton ("Purchasing\nStatus", () => {
                // Closes the debug window first; the result arrives later through the subscription
                // and is shown as a toast.
                SwitchDebugWindow (false);
                var getPurchasingProcess = new SakashoGetPurchasingProcess ();
                // The subscription is tied to this component, so a response that arrives after the
                // component is destroyed is dropped.
                getPurchasingProcess.StartProcess ().RethrowIfSakashoException ().Subscribe (response => {
                    Toast.Show ("AbortedTransactionExists: " + response.AbortedTransactionExists);
                }).AddTo (this);
            });
            AddButton ("Review", () => {
                _debugState = MenuDebugState.Review;
            });
            AddLabel ("Mission Menu");
            // The input must be a decimal number, because uint.Parse throws otherwise. The
            // mission's full ConditionNum is added on top of its current count, so a mission at 3
            // of 10 is passed 10, not 7. Already-cleared or unknown IDs are ignored.
            AddInputField ("(ID)Complete", (string str) => {
                var id = uint.Parse (str);
                var mission = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.FirstOrDefault(l => l.MissionID == id);
                if (mission != null && !mission.IsClear ()) {
                    mission.AddCurrentNum (mission.MissionModel.ConditionNum);
                    _SaveUserMission (mission);
                }
            });
            // Collects the cleared mission and, recursively, its cleared children, then resets and
            // saves each one. An unknown, uncleared or zero ID leaves the list empty, so nothing
            // is saved.
            AddInputField ("(ID)Reset", (string str) => {
                var id = uint.Parse (str);
                var userMissionList = new List<UserMissionModel> ();
                _SearchClearUserMissionList (userMissionList, id);
                foreach (var mission in userMissionList) {
                    mission.DebugReset ();
                    _SaveUserMission (mission);
                }
            });
            // Passes the difference to AddCurrentNum so the count moves to the entered value:
            // current 4 with input 10 passes 6, and input 1 passes -3. Unlike the Complete field,
            // this also changes cleared missions.
            AddInputDoubleField ("SetNum\nForSpecificID", (string idStr, string valueStr) => {
                var id = uint.Parse (idStr);
                var mission = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.FirstOrDefault(l => l.MissionID == id);
                if (mission != null) {
                    var value = int.Parse (valueStr);
                    mission.AddCurrentNum (value - mission.CurrentNum);
                    _SaveUserMission (mission);
                }
            });
            AddLine ();
            // Each field below sets the entered count on every uncleared mission of one condition
            // type whose condition arguments match the given filters; _SetMissionValue defines how
            // -1 and empty arguments match.
            AddInputField ("SetNum\nRankBattle", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.BattlePlay, 2, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nEventBattle", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.BattlePlay, 3, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nCasualBattle", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.BattlePlay, 4, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nPrivateBattle", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.BattlePlay, 5, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nTotalHealedValue", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.TotalHeal, -1, -1, -1, -1, -1);
            });
            AddInputField ("SetNum\nSummonUnit", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.CardUse, 1, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nDestroyUnit", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.UnitDestroy, 0, -1, -1, -1, -1);
            });
            AddInputField ("SetNum\nUseSpell", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.CardUse, 2, 0, 0, 0, 0);
            });
            AddInputField ("SetNum\nCreateTerrain", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.TerrainGenerate, 5, -1, -1, -1, -1);
            });
            AddInputField ("SetNum\nDestroyTerrain", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.TerrainDestroy, 5, -1, -1, -1, -1);
            });
            AddInputField ("SetNum\nCardDraw", (string str) => {
                var value = int.Parse (str);
                _SetMissionValue (value, MissionConditionType.CardDraw, 5, -1, -1, -1, -1);
            });
        }

        /// <summary>
        /// In Review an empty item list is drawn, so only the scroll header with the review buttons
        /// and the back action appear. Back returns to None and the inherited menu.
        /// </summary>
        protected override void _DrawDebugMenuOnGUI()
        {
            switch (_debugState)
            {
                case MenuDebugState.Review:
                    _DrawScrollView (new string[0], (int index) => {
                    }, () => {
                        _debugState = MenuDebugState.None;
                    });
                    break;
                default:
                    base._DrawDebugMenuOnGUI ();
                    break;
            }
        }

        /// <summary>
        /// Only Review adds a header to the scroll view; every other state draws none.
        /// </summary>
        protected override void _DrawScrollHeader()
        {
            switch (_debugState)
            {
                case MenuDebugState.Review:
                    _DrawReviewDebugArea ();
                    break;
            }
        }

        /// <summary>
        /// Each button closes the debug window before acting. The status button reads the
        /// preference flags through the review controller and the condition flags from a freshly
        /// created profile. The two reset buttons each clear only one of those two sources.
        /// </summary>
        private void _DrawReviewDebugArea()
        {
            if (_DrawButton ("Show\nReview Status", _buttonW * 2, _buttonH)) {
                SwitchDebugWindow (false);
                var userProfile = MainMenuSceneController.Instance.ServiceManager.UserProfileService.CreateCurrentUserProfile ();
                var controller = MainMenuSceneController.Instance.ReviewController;
                // {0} is the label, {1} whether that dialog has been opened, and {2} the profile's
                // condition flag.
                const string getString = "{0}達成フラグ: {1}/{2}";
                Toast.Show (
                    "レビュー: " + controller.HasReviewed () +
                    "\n" + string.Format (getString, "ストーリー", controller.HasReviewDialogOpened(PlayerPreferenceKey.StoryConditionReviewOpened), userProfile.UserProfileModel.ReviewStoryConditionFlg) +
                    "\n" + string.Format (getString, "ガチャ", controller.HasReviewDialogOpened(PlayerPreferenceKey.CardConditionReviewOpened), userProfile.UserProfileModel.ReviewCardConditionFlg) +
                    "\n" + string.Format (getString, "ランクアップ", controller.HasReviewDialogOpened(PlayerPreferenceKey.RankupConditionReviewOpened), userProfile.UserProfileModel.ReviewRankupConditionFlg)
                );
            }
            if (_DrawButton ("Show\nReview Dialog", _buttonW * 2, _buttonH)) {
                SwitchDebugWindow (false);
                var controller = MainMenuSceneController.Instance.ReviewController;
                controller.ShowReviewWindow();
            }
            // Clears only the reviewed and dialog-opened flags kept through the controller; the
            // profile's condition flags are left as they are.
            if (_DrawButton ("Reset\nDialog Status", _buttonW * 2, _buttonH)) {
                SwitchDebugWindow (false);
                var controller = MainMenuSceneController.Instance.ReviewController;
                controller.SetReviewed (false);
                controller.SetReviewDialogOpened(PlayerPreferenceKey.StoryConditionReviewOpened, false);
                controller.SetReviewDialogOpened(PlayerPreferenceKey.CardConditionReviewOpened, false);
                controller.SetReviewDialogOpened(PlayerPreferenceKey.RankupConditionReviewOpened, false);
            }
            // Clears the three condition flags on the stored profile and writes them through a
            // transaction; the dialog-opened flags are not touched.
            if (_DrawButton ("Reset\nReview Condition", _buttonW * 2, _buttonH)) {
                SwitchDebugWindow (false);
                var repository = new UserProfileRepository ();
                var userProfile = repository.CreateSingleOrDefault ();
                userProfile.SetReviewStoryConditionFlg (false);
                userProfile.SetReviewCardConditionFlg (false);
                userProfile.SetReviewRankupConditionFlg (false);
                var transaction = new StorableDaoTransaction ();
                repository.Store(userProfile, transaction);
                transaction.Commit()
                    .RethrowIfSakashoException().ShowDialogIfGameException(ExceptionDialogType.Retry);
            }
        }

        /// <summary>
        /// Depth-first walk from id through ChildMissionIds. A branch stops at ID 0, at an unknown
        /// or uncleared mission, and at a mission whose reward is gems, so the children of such a
        /// mission are not visited either. A mission reached twice is added only once.
        /// </summary>
        private void _SearchClearUserMissionList(List<UserMissionModel> userMissionList, uint id)
        {
            if (id == 0)
            {
                return;
            }
            var mission = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.FirstOrDefault (l => l.MissionID == id);
            if (mission == null || !mission.IsClear ())
            {
                return;
            }
            if (mission.MissionModel.RewardItemType == Mana.Model.Reward.RewardType.Gem)
            {
                return;
            }
            if (!userMissionList.Contains (mission))
            {
                userMissionList.Add (mission);
            }
            foreach (var childId in mission.MissionModel.ChildMissionIds) {
                _SearchClearUserMissionList (userMissionList, childId);
            }
        }

        /// <summary>
        /// Missions are first matched by condition type and uncleared state. Each of arg1 to arg5
        /// then filters the matching ConditionArg: -1 skips that check, and an empty ConditionArg
        /// also passes. For example, arg1 2 accepts ConditionArg1 "2" or "" and skips "3". A
        /// non-empty ConditionArg that is not an integer makes int.Parse throw.
        /// </summary>
        private void _SetMissionValue(int value, MissionConditionType type, int arg1 = -1, int arg2 = -1, int arg3 = -1, int arg4 = -1, int arg5 = -1)
        {
            // ToList snapshots the matches before any save, so the set of missions updated is
            // fixed at call time.
            var missionList = GameSingleton<MissionManager>.Instance.UserMissionCollection.Entities.Where (model => {
                return !model.IsClear () && model.MissionModel.MissionConditionType == type;
            }).ToList ();
            foreach (var mission in missionList) {
                if (arg1 != -1 && !string.IsNullOrEmpty (mission.MissionModel.ConditionArg1) && int.Parse (mission.MissionModel.ConditionArg1) != arg1) {
                    continue;
                }
                if (arg2 != -1 && !string.IsNullOrEmpty (mission.MissionModel.ConditionArg2) && int.Parse (mission.MissionModel.ConditionArg2) != arg2) {
                    continue;
                }
                if (arg3 != -1 && !string.IsNullOrEmpty (mission.MissionModel.ConditionArg3) && int.Parse (mission.MissionModel.ConditionArg3) != arg3) {
                    continue;
                }
                if (arg4 != -1 && !string.IsNullOrEmpty (mission.MissionModel.ConditionArg4) && int.Parse (mission.MissionModel.ConditionArg4) != arg4) {
                    continue;
                }
                if (arg5 != -1 && !string.IsNullOrEmpty (mission.MissionModel.ConditionArg5) && int.Parse (mission.MissionModel.ConditionArg5) != arg5) {
                    continue;
                }
                // Moves the count to value, as in the SetNum field: current 7 with value 20 passes
                // 13.
                mission.AddCurrentNum (value - mission.CurrentNum);
                _SaveUserMission (mission);
            }
        }

        /// <summary>
        /// 指定したミッションを保存し達成状態を反映する
        /// </summary>
        private void _SaveUserMission(UserMissionModel userMission)
        {
            // Each save uses its own transaction holding the mission and the manager state.
            // SelectMany starts the achievement process only after the commit emits, and an error
            // at either step is shown as a retry dialog. Assigning to the serial holder disposes
            // any previous chain, so during a loop such as _SetMissionValue only the last chain
            // stays subscribed.
            var transaction = new StorableDaoTransaction ();
            _userMissionRepository.StoreByMissionID (userMission.ID, userMission, transaction);
            GameSingleton<MissionManager>.Instance.Save (transaction);
            _missionSaveSubscription.Disposable = transaction.Commit ().RethrowIfSakashoException ().ShowDialogIfGameException (ExceptionDialogType.Retry).SelectMany (_ => MainMenuSceneController.Instance.MissionAchievementController.StartProcess()).RethrowIfSakashoException ().ShowDialogIfGameException (ExceptionDialogType.Retry).Subscribe (_ => {}).AddTo (this);
        }
    }
}
