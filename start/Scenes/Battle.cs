// The battle scene file's part: the battle game info, the scene controller and the battle UI with its controllers,
// views and prefabs (BattleSceneFiller; the mission progress windows and the modal window manager's windows as the
// scene wiring lays them), the board's cells, and the clips' animation events (ClipEvents). The battle itself
// comes from the scene parameter the scene switch handed over (BattleRoot reads it).
using System.Collections.Generic;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.Controller;
using Mana.GameComponent.Common.Controller;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.MissionProgress;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Gacha.UI;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        private static void Battle(SceneWiring wiring, GameObject root)
        {
            new GameObject("BattleGameInfo").AddComponent<BattleGameInfo>().transform.SetParent(root.transform);
            var controller = new GameObject("BattleSceneController").AddComponent<BattleSceneController>();
            controller.transform.SetParent(root.transform);
            var filler = new BattleSceneFiller();
            filler.Fill(controller, 0);
            var uiObject = new GameObject("BattleUI");
            uiObject.AddComponent<RectTransform>();
            var ui = uiObject.AddComponent<BattleUI>();
            ui.transform.SetParent(root.transform);
            // The notice of the missions the battle moved and the list behind it (MissionProgressModalController): the
            // notice is a mission row with its window, the list's rows are mission rows, the rows' frames (tappable, not).
            wiring.Prefab("MissionProgressListModalWindow._missionContentContainerPrefab", typeof(MissionListContainer))
                .Override("MissionListContainer._thumbnailFrameSprites", _ => new[] { Resources.Load<Sprite>("Mission/FrameTappable"), Resources.Load<Sprite>("Mission/Frame") })
                .Sibling("MissionListContainer", typeof(MissionProgressNoticeModalWindow))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("PatternButton", typeof(UIGameButton));
            typeof(BattleUI).GetField("_missionProgressModalController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(ui, wiring.Build<MissionProgressModalController>("MissionProgressModalController", ui.transform));
            filler.Fill(ui, 0);
            // The windows the battle gets from its modal window manager, named by their classes: the common window (the
            // network alert's, the closed ranking's) with its buttons' texts, the tool guide's skill detail.
            typeof(ModalWindowManager).GetField("_modalWindowPrefabList", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(ui.GetModalWindowManager(), new List<GameObject> { wiring.BuildPrefab(typeof(CommonModalWindow)), wiring.BuildPrefab(typeof(SkillDetailModalWindow)) });
            // The battle's tutorial controller gets the tutorial container every scene's has.
            typeof(CommonTutorialController).GetField("_tutorialContainerPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(ui.GetTutorialController(), _TutorialContainerPrefab(wiring));
            filler.AddFieldCells(ui);
            // The camera's animated base holds the zoom blur the guardian's death plays.
            var camera = root.GetComponentInChildren<CameraController>(true);
            var cameraBase = (Component)typeof(CameraController).GetField("_cameraAnimationBaseAnimatorHandler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(camera);
            var blur = new GameObject("RadialBlur");
            blur.transform.SetParent(cameraBase.transform);
            blur.AddComponent<Mana.Render.PostEffect.RadialBlur>();
            ClipEvents.Install(s_battleClipEvents);
        }

        /// <summary>The animation events of the states the battle plays with an event callback, in order.</summary>
        private static readonly Dictionary<string, string[]> s_battleClipEvents = new Dictionary<string, string[]>
        {
            { "Show", new[] { "FIRST_ATTACKER", "START_BACKGROUND_EFFECT", "SHOW_BATTLE_UI", "SHOW_GUARDIAN", "speakEnd" } },
            { "Start", new[] { "StartCreatingCard", "TurnEnd" } },
            { "UnitSummonGlow", new[] { "NEXT" } },
            { "UnitDestruction", new[] { "OnNext" } },
            { "GuardianDead", new[] { "ZoomBlur" } },
            { "EffectExplosion", new[] { "SHAKE_CAMERA" } },
            { "TerrainBreakStart", new[] { "TerrainDestroy" } },
            { "PutInCard", new[] { "PutInCard" } },
            { "DrawPenalty", new[] { "PENALTY_CARD_CLASH_STARTED", "DAMAGE_STARTED" } },
            { "In", new[] { "In" } },
            { "SummonUnit", new[] { "SummonUnit" } },
            { "SummonSpell", new[] { "SummonSpell" } },
            { "DestructionCard", new[] { "DestructionCard" } },
            { "MulliganReplace", new[] { "MulliganReplace" } },
        };
    }
}
