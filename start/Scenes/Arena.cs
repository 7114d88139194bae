// The arena scene's file: its four screens in the transition controller's list (lobby, hero choice, card pick, deck
// detail), the scene's modal windows, the slots and prefabs the screens spawn into, and the alliance name sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Arena.UI.Common;
using Mana.GameComponent.Arena.UI.Modal;
using Mana.GameComponent.Arena.UI.GuardianSelect;
using Mana.GameComponent.Arena.UI.Landing;
using Mana.GameComponent.Arena.UI.Modal.ArenaRewardModal;
using Mana.GameComponent.Arena.UI.RewardEffect;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The windows the arena scene's modal window manager holds, each prefab named as its class.</summary>
        private static readonly Type[] s_arenaWindows =
        {
            typeof(ArenaEnterConfirmModalWindow), typeof(ArenaRewardModalWindow), typeof(ArenaExplainSelectModalWindow),
            typeof(ArenaRetireSelectModalWindow), typeof(ArenaRetireConfirmModalWindow), typeof(ArenaRecordsModalWindow),
            typeof(ArenaBattleConfirmModalWindow), typeof(ArenaMaintenanceCardInfoModalWindow),
            typeof(Mana.GameComponent.Common.UI.Matching.CommonMatchingModalWindow), typeof(Mana.GameComponent.Common.UI.CommonModalWindow),
            typeof(CommonDescriptionModalWindow), typeof(DeckCardListModalWindow), typeof(CommonCardDetailModalWindow), typeof(GuardianDetailModalWindow),
            typeof(Mana.GameComponent.Gacha.UI.Modal.GemErrorModalWindow),
            // The mission page's: a mission's hint, a guardian's skill.
            typeof(Mana.GameComponent.Mission.UI.MissionAdviceModalWindow), typeof(SkillDetailModalWindow),
        };

        /// <summary>A resource store of the alliance names (the arena's and the colosseum's decks): a blank sprite under each alliance id.</summary>
        private static void _AllianceNameSprites(object store)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var list = (System.Collections.IList)typeof(ResourceStore).GetField("_resourceList", flags).GetValue(store);
            foreach (var alliance in Enum.GetValues(typeof(Mana.Model.Card.AllianceType)))
            {
                var resource = new Mana.GameComponent.Common.Resource();
                typeof(Mana.GameComponent.Common.Resource).GetField("_key", flags).SetValue(resource, ((int)alliance).ToString());
                typeof(Mana.GameComponent.Common.Resource).GetField("_sprite", flags).SetValue(resource, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero));
                list.Add(resource);
            }
        }

        private static void Arena(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            // The run's deck and its detail, as the deck scene holds the deck screens.
            _DeckScreens(wiring);
            // Empty slots under the owner, in order, for the objects a container spawns one by one.
            List<Transform> Slots(GameObject owner, string name, int count)
            {
                return Enumerable.Range(1, count).Select(i =>
                {
                    var slot = SceneWiring.NewObject(name + i);
                    slot.transform.SetParent(owner.transform, false);
                    return slot.transform;
                }).ToList();
            }

            // A button of the screen whose click calls the owner's handler (the listener the scene file sets on it).
            Func<GameObject, object> Button(string name, Type ownerType, string handler)
            {
                return go =>
                {
                    var child = SceneWiring.NewObject(name);
                    child.transform.SetParent(go.transform, false);
                    var button = (PatternButton)wiring.Wire(child, typeof(PatternButton));
                    var owner = go.GetComponent(ownerType);
                    var method = ownerType.GetMethod(handler);
                    button.GetComponent<UIGameButton>().onClick.AddListener(() => method.Invoke(owner, null));
                    return button;
                };
            }

            wiring
                // The screens the transition controller switches between, one of each.
                .Override("ArenaTransitionController._arenaViewControllerBaseList", go => new[]
                {
                    typeof(ArenaLandingViewController), typeof(GuardianSelectListViewController), typeof(CardPickViewController),
                    typeof(ArenaDeckDetailViewController),
                }.Select(type =>
                {
                    var screen = SceneWiring.NewObject(type.Name);
                    screen.transform.SetParent(go.transform, false);
                    return (ArenaViewControllerBase)wiring.Wire(screen, type);
                }).ToList())
                .Override("ModalWindowManager._modalWindowPrefabList", go => s_arenaWindows.Select(type => wiring.BuildPrefab(type)).ToList())
                // The lobby: the entry buttons, the door effect, the ten win and three loss marks.
                .Override("ArenaLandingCloseContainer._enterByArenaChipButton", Button("EnterByArenaChipButton", typeof(ArenaLandingCloseContainer), "OnEnterByArenaChipButtonClicked"))
                .Override("ArenaLandingCloseContainer._enterByGemButton", Button("EnterByGemButton", typeof(ArenaLandingCloseContainer), "OnEnterByGemButtonClicked"))
                .Prefab("ArenaLandingContainer._arenaDoorOpenPrefab", typeof(AnimatorHandler))
                .Prefab("ArenaPointContainer._winPointPrefab", typeof(AnimatorHandler))
                .Prefab("ArenaPointContainer._losePointPrefab", typeof(AnimatorHandler))
                .Override("ArenaPointContainer._winPointParentTransformList", go => Slots(go, "WinPoint", Mana.Model.Config.Arena.WIN_COUNT_CAP))
                .Override("ArenaPointContainer._losePointParentTransformList", go => Slots(go, "LosePoint", Mana.Model.Config.Arena.LOSE_COUNT_CAP))
                // The hero choice: three slots with their open and close animations.
                .Override("GuardianSelectListContainer._guardianSelectButtonContainerOpenAnimationNameList", go => new List<string> { "In1", "In2", "In3" })
                .Override("GuardianSelectListContainer._guardianSelectListContainerCloseAnimationNameList", go => new List<string> { "Out1", "Out2", "Out3" })
                .Override("GuardianSelectListContainer._guardianSelectButtonParentTransformList", go => Slots(go, "Slot", 3))
                .Override("GuardianSelectListContainer._decisionButton", Button("DecisionButton", typeof(GuardianSelectListContainer), "OnDecisionButtonClicked"))
                .Override("GuardianSelectButtonContainer._backgroundOnGameObject", go =>
                {
                    var on = SceneWiring.NewObject("BackgroundOn");
                    on.transform.SetParent(go.transform, false);
                    on.AddComponent<AnimatorHandler>();
                    return on;
                })
                // The egg of the run's reward: the door, the stamp of the rewards, a layout for one to six rewards.
                .Prefab("ArenaRewardEffectContainer._arenaDoorClosePrefab", typeof(AnimatorHandler))
                .Override("ArenaRewardEffectContainer._arenaGetRewardContainer", go =>
                {
                    var stamp = SceneWiring.NewObject("ArenaGetRewardContainer");
                    stamp.transform.SetParent(go.transform, false);
                    stamp.AddComponent<AnimatorHandler>();
                    stamp.SetActive(false);
                    return stamp;
                })
                .Override("ArenaRewardEffectContainer._arenaRewardLayoutContainerList", go => Slots(go, "ArenaRewardLayout", 6)
                    .Select(layout => (ArenaRewardLayoutContainer)wiring.Wire(layout.gameObject, typeof(ArenaRewardLayoutContainer))).ToList())
                .Override("ArenaRewardLayoutContainer._rewardParentTransformList", go => Slots(go, "Reward", 6))
                // The card pick: three candidate slots, the candidate card and the deck's completion effect.
                .Override("ArenaCardAppearanceContainer._pickTargetCardParentTransformList", go => Slots(go, "PickSlot", 3))
                .Prefab("ArenaCardAppearanceContainer._arenaPickCardTargetCardPrefab", typeof(ArenaPickTargetCard))
                .Prefab("CardPickContainer._arenaDeckCompletedPrefab", typeof(AnimatorHandler))
                // The reward table: the line between two draws of a win count, the two tabs.
                .Prefab("WinNumRewardListTable._randomRewardSeparateLinePrefab", typeof(RandomRewardListContainer))
                .Override("ArenaRewardModalWindow._arenaRewardContentsTabList", go => Slots(go, "Tab", 2)
                    .Select(tab => (ArenaRewardContentsTab)wiring.Wire(tab.gameObject, typeof(ArenaRewardContentsTab))).ToList())
                // The card odds' four rarity tabs (legendary, epic, rare, common).
                .Override("CardOddsListContainer._arenaRewardRarityTabList", go => Slots(go, "RarityTab", 4)
                    .Select(tab => (ArenaRewardRarityTab)wiring.Wire(tab.gameObject, typeof(ArenaRewardRarityTab))).ToList())
                // The alliance names, a blank sprite each.
                .Configure("ResourceStore", _AllianceNameSprites);
            // The gem shop the entry's gem shortage opens.
            _GemShop(wiring);
            // The mission page the lobby's reward button opens.
            _MissionPage(wiring);
        }
    }
}
