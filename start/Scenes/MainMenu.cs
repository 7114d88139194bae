// The main menu scene's file (MainMenuScene): the prefabs its controllers and windows spawn, the components beside
// their scripts, its modal window list and the inspector's lists and values, as the scene file holds them. Art stays
// blank.
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeviceMigrate;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.Purchase;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.MainMenu.UI;
using Mana.GameComponent.Mission.UI;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void MainMenu(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            wiring
                // The texts of the screens carry their localization (key) beside them.
                .Sibling("Text", typeof(TextLocalization))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("PatternButton", typeof(UIGameButton))
                // The keys of the texts the scripts fill in with values (the others are art's and stay as they are).
                .Override("TextLocalization._localizationKey", text => s_mainMenuTextKeys.TryGetValue(text.name, out string key) ? key : null)
                // The device migration windows (option menu, SNS link).
                .Prefab("SNSMigrateController._deviceMigrateSNSListModalWindowPrefab", typeof(DeviceMigrateSNSModalWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationReleaseModalWindowPrefab", typeof(SNSUnLinkConfirmWindow))
                .Prefab("SNSMigrateController._deviceMigrateSNSCooperationConfirmModalWindowPrefab", typeof(DeviceMigrateSNSConfirmWindow))
                // The landing's windows: the common alert (battle result, access denied, quit), the login bonus.
                .Prefab("MainMenuTransitionController._commonModalWindow", typeof(CommonModalWindow))
                .Prefab("LoginBonusController._loginBonusWindowPrefab", typeof(LoginBonusWindow))
                // The main items stand in an object of their own, which the transition controller switches off while the present box is open.
                .Override("MainMenuTransitionController._mainItemContainer", owner => _Child(wiring, _Child(owner, "MainItems"), "_mainItemContainer", typeof(MainItemContainer)))
                // The present box's list row, with its button's text keys.
                .Prefab("PresentBoxListView._itemCellPrefab", typeof(PresentBoxListCellView))
                .Override("PresentBoxListCellView._notReceivedButtonTextKey", _ => "MAIN_MENU_PRESENT_BOX_RECEIVE_BUTTON")
                .Override("PresentBoxListCellView._receivedButtonTextKey", _ => "MAIN_MENU_PRESENT_BOX_RECEIVED_BUTTON")
                // The news list's rows.
                .Prefab("PickupInformationModalWindow._pickupInformationListCommonPrefab", typeof(PickupInformationListCommon))
                // The tabs of a page are one group: one on at a time.
                .Override("Tab._group", tab => tab.transform.parent.GetComponentInChildren<TabGroup>() ?? _Child(wiring, tab.transform.parent.gameObject, "TabGroup", typeof(TabGroup)))
                // A mission's reward window, its animator on the window.
                .Prefab("MissionAchievementController._achievementWindowPrefab", typeof(AchievedWindow))
                .Override("ModalWindow._windowAnimatorHandler", owner => owner.GetComponent<AnimatorHandler>())
                // The player's windows: the title and language pickers, the language confirm, the three volumes' mute marks.
                .Prefab("PulldownYesOrNoModalWindow._itemListCellPrefab", typeof(RollItemListCell))
                .Prefab("PlayerInfoModalWindow._changePlayerTitleNameModalPrefab", typeof(ChangeTitlePulldownModalWindow))
                // The player's info: a row for each of its three most winning guardians (name, sub name, wins, icon).
                .Override("PlayerInfoModalWindow._guardianNameTextList", owner => _GuardianRowParts<UnityEngine.UI.Text>(wiring, owner, "Name"))
                .Override("PlayerInfoModalWindow._guardianRubyNameTextList", owner => _GuardianRowParts<UnityEngine.UI.Text>(wiring, owner, "RubyName"))
                .Override("PlayerInfoModalWindow._guardianWinLoseNumTextList", owner => _GuardianRowParts<UnityEngine.UI.Text>(wiring, owner, "WinNum"))
                .Override("PlayerInfoModalWindow._guardianIconImageList", owner => _GuardianRowParts<UnityEngine.UI.RawImage>(wiring, owner, "Icon"))
                .Prefab("PlayerSettingModalWindow._changeLanguageModalWindowPrefab", typeof(ChangeLanguagePulldownModalWindow))
                .Prefab("PlayerSettingModalWindow._changeLanguageConfirmModalWindowPrefab", typeof(YesOrNoModalWindow))
                .Override("PlayerSettingModalWindow._volumeMuteObject", owner => new List<GameObject> { _Child(owner, "BgmMute"), _Child(owner, "SeMute"), _Child(owner, "VoiceMute") });
            _GemShop(wiring);
            _InductionWindows(wiring);
            _MissionPage(wiring);
            // The colosseum's results on the landing after a season or a league: the rank match's result modal, and what
            // both result modals spawn for the rewards (an item's row, a card's row, the card's window).
            wiring.Prefab("ColosseumResultController._rankMatchModalPrefab", typeof(RankMatchResultModal));
            foreach (var modal in new[] { "RankMatchResultModal", "EventMatchResultModal" })
            {
                wiring
                    .Prefab(modal + "._rewardSDustPrefab", typeof(Mana.GameComponent.Colosseum.UI.Result.RewardsItemContainer))
                    .Prefab(modal + "._rewardSCardPrefab", typeof(Mana.GameComponent.Colosseum.UI.Result.RewardsCardContainer))
                    .Prefab(modal + "._getCardRewardModalPrefab", typeof(Mana.GameComponent.Common.UI.Reward.GetCardRewardModalWindow));
            }
            _ColosseumTexts(wiring, new[] { typeof(RankMatchResultModal), typeof(EventMatchResultModal),
                typeof(Mana.GameComponent.Colosseum.UI.Result.RewardsItemContainer), typeof(Mana.GameComponent.Colosseum.UI.Result.RewardsCardContainer) });
            // Their clips' animation events: the rank's displays, the bonus cut-in's close and the reward rows' open raise
            // NEXT (the OK button, the next step); the event result's open and close end calling OnAnimationEnd.
            ClipEvents.Install(s_colosseumResultClipEvents, s_colosseumResultClipFunctions);
            // The windows the scene's ModalWindowManager opens by type (the prefab named like the class).
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => new List<GameObject>
            {
                wiring.BuildPrefab(typeof(CommonModalWindow)),
                wiring.BuildPrefab(typeof(PickupInformationModalWindow)),
                wiring.BuildPrefab(typeof(MissionAdviceModalWindow)),
                // A mission's reward tapped on the mission page: the card's, the guardian's window (and its skill's).
                wiring.BuildPrefab(typeof(Mana.GameComponent.Common.UI.Modal.CommonCardDetailModalWindow)),
                wiring.BuildPrefab(typeof(Mana.GameComponent.Common.UI.Modal.GuardianDetailModalWindow)),
                wiring.BuildPrefab(typeof(Mana.GameComponent.Common.UI.Modal.SkillDetailModalWindow)),
            });
        }

        /// <summary>The animation events of the states the colosseum's results play with an event callback.</summary>
        private static readonly Dictionary<string, string[]> s_colosseumResultClipEvents = new Dictionary<string, string[]>
        {
            { "DisplayRank", new[] { "NEXT" } },
            { "DisplayPercent", new[] { "NEXT" } },
            { "DisplayNext", new[] { "NEXT" } },
            { "Close", new[] { "NEXT" } },
            { "Open", new[] { "NEXT" } },
        };

        /// <summary>The functions the clips of the event result's animator call on its animation event handler.</summary>
        private static readonly Dictionary<string, string[]> s_colosseumResultClipFunctions = new Dictionary<string, string[]>
        {
            { "Open", new[] { "OnAnimationEnd" } },
            { "Close", new[] { "OnAnimationEnd" } },
        };

        /// <summary>The mission page: its row, the rows' frames (tappable, not), its three tabs (limited, daily, main), in each scene that opens it.</summary>
        private static void _MissionPage(SceneWiring wiring)
        {
            wiring
                .Prefab("MissionContentContainer._missionListPrefab", typeof(MissionListContainer))
                .Override("MissionListContainer._thumbnailFrameSprites", _ => new[] { Resources.Load<Sprite>("Mission/FrameTappable"), Resources.Load<Sprite>("Mission/Frame") })
                .Override("MissionContentContainer._missionTabList", owner =>
                {
                    var group = (TabGroup)_Child(wiring, owner, "TabGroup", typeof(TabGroup));
                    return Enumerable.Range(0, 3).Select(i => _MissionTab(wiring, owner, i, group)).ToList();
                })
                .Override("MissionContentContainer._missionTabTextList", owner => Enumerable.Range(0, 3)
                    .Select(i => (TextLocalization)_Child(wiring, owner, "TabText" + i, typeof(TextLocalization))).ToList())
                // Each badge's count sits in its badge, which the container shows or hides whole.
                .Override("MissionContentContainer._dailyMissionBadgeCountText", owner => _Child(wiring, _Child(owner, "DailyBadge"), "Count", typeof(UnityEngine.UI.Text)))
                .Override("MissionContentContainer._limitedMissionBadgeCountText", owner => _Child(wiring, _Child(owner, "LimitedBadge"), "Count", typeof(UnityEngine.UI.Text)));
        }

        /// <summary>The gem shop's windows and its row with its two frames (normal, first time only), in each scene that opens the shop.</summary>
        private static void _GemShop(SceneWiring wiring)
        {
            wiring
                .Prefab("PowerGemPurchaseController._productConfirmModalWindowPrefab", typeof(ProductPurchaseConfirmModalWindow))
                .Prefab("PowerGemPurchaseController._productFinishWindowPrefab", typeof(ProductFinishModalWindow))
                .Prefab("PowerGemPurchaseController._paymentLimitModalWindowPrefab", typeof(PaymentLimitErrorModalWindow))
                .Prefab("PowerGemPurchaseController._existingTransactionWindowPrefab", typeof(ExistingTransactionErrorModalWindow))
                .Prefab("PowerGemPurchaseController._recoverConfirmModalWindowPrefab", typeof(ProductRecoverConfirmModalWindow))
                .Prefab("AgeConfirmModalWindow._itemListCellPrefab", typeof(RollItemListCell))
                .Override("ProductListBase._frameGameObject", owner => new[] { _Child(owner, "Frame"), _Child(owner, "FrameFirstTimeOnly") });
        }

        /// <summary>The windows that lead the player on (a stage cleared, a rank match's result): both are induction windows.</summary>
        private static void _InductionWindows(SceneWiring wiring)
        {
            wiring
                .Prefab("InductionModalController._inductionByCharacterModalWindowPrefab", typeof(InductionModalWindow))
                .Prefab("InductionModalController._inductionByDescriptionModalWindowPrefab", typeof(InductionModalWindow));
        }

        /// <summary>One part of each guardian row of the player's info (the rows are the parts' parent, shown or hidden whole).</summary>
        private static List<T> _GuardianRowParts<T>(SceneWiring wiring, GameObject owner, string part) where T : Component
        {
            return Enumerable.Range(0, 3).Select(i =>
            {
                Transform row = owner.transform.Find("GuardianRow" + i) ?? _Child(owner, "GuardianRow" + i).transform;
                return (T)_Child(wiring, row.gameObject, part, typeof(T));
            }).ToList();
        }

        /// <summary>The localization key of a text the main menu's scripts fill, by the field that names the text.</summary>
        private static readonly Dictionary<string, string> s_mainMenuTextKeys = new Dictionary<string, string>
        {
            { "_titleTextLocalization", "PURCHASE_CONFIRM_TITLE" },
            { "_userIDText", "MAIN_MENU_PLAYER_INFO_USER_ID" },
            { "_totalWinLoseNumText", "MAIN_MENU_PLAYER_INFO_WIN_NUM" },
            { "_limitDate", "MAIN_MENU_PRESENT_BOX_LIMIT_DATE" },
        };

        private static GameObject _Child(GameObject owner, string name)
        {
            GameObject child = SceneWiring.NewObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        private static Component _Child(SceneWiring wiring, GameObject owner, string name, System.Type type)
        {
            return wiring.Wire(_Child(owner, name), type);
        }

        private static MissionTab _MissionTab(SceneWiring wiring, GameObject owner, int index, TabGroup group)
        {
            // The three tabs are one group: one on at a time.
            var tab = (MissionTab)_Child(wiring, owner, "Tab" + index, typeof(MissionTab));
            typeof(MissionTab).GetField("_index", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tab, index);
            typeof(Tab).GetField("_group", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(tab, group);
            return tab;
        }
    }
}
