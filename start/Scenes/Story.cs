// The story scene's file (StoryScene): the deck screens it picks a deck on (as the deck scene holds them), the event
// banner of the world map and its world slots, each stage list's eyecatch, its modal window list and the locked
// world window's world pictures. Art stays blank.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Story.UI.Common;
using Mana.GameComponent.Story.UI.Modal;
using Mana.GameComponent.Story.UI.StageSelect;
using Mana.GameComponent.Story.UI.WorldSelect;
using UnityEngine;

namespace Mana.Start
{
    public static partial class SceneLayouts
    {
        /// <summary>The windows the story scene's modal window manager holds, each prefab named as its class.</summary>
        private static readonly Type[] s_storyWindows =
        {
            typeof(StageDetailModalWindow), typeof(LockedWorldDetailModalWindow), typeof(ConfirmDeckModalWindow), typeof(DeckBanCardListModalWindow),
            typeof(CardDetailModalWindow), typeof(GuardianDetailModalWindow), typeof(SkillDetailModalWindow), typeof(CommonModalWindow),
        };

        private static void Story(SceneWiring wiring, GameObject root)
        {
            _ScreenTutorial(wiring);
            _DeckScreens(wiring);
            wiring
                .Prefab("NormalWorldSelectContainer._eventBannerPrefab", typeof(EventBannerButton))
                // The normal stage list's eyecatch is the normal one, the event list's the event one.
                .Override("StageSelectContainer._eyecatch", owner =>
                {
                    var child = SceneWiring.NewObject("Eyecatch");
                    child.transform.SetParent(owner.transform, false);
                    return wiring.Wire(child, owner.GetComponent<NormalStageSelectContainer>() != null ? typeof(NormalStageEyecatch) : typeof(EventStageEyecatch));
                })
                .Override("ModalWindowManager._modalWindowPrefabList", _ => s_storyWindows.Select(type => wiring.BuildPrefab(type)).ToList())
                // A locked world's window pictures the episode's worlds it waits for: at most the five others of a map.
                .Override("LockedWorldDetailModalWindow._worldThumbList", owner => Enumerable.Range(1, 5)
                    .Select(i => (WorldThumb)_Child(wiring, owner, "WorldThumb" + i, typeof(WorldThumb))).ToList());
            // The world map's layouts for an episode of one to six worlds: each holds that many world slots, where its
            // world buttons are placed.
            for (int worlds = 1; worlds <= 6; worlds++)
            {
                int slots = worlds;
                wiring.Override("NormalWorldSelectContainer._worldElements" + worlds + "Prefab", _ =>
                {
                    var prefab = wiring.BuildPrefab(typeof(WorldElements));
                    var slotList = (List<Transform>)typeof(WorldElements).GetField("_elementTransformList", BindingFlags.Instance | BindingFlags.NonPublic)
                        .GetValue(prefab.GetComponent<WorldElements>());
                    for (int slot = 1; slot <= slots; slot++)
                    {
                        var child = SceneWiring.NewObject("World" + slot);
                        child.transform.SetParent(prefab.transform, false);
                        slotList.Add(child.transform);
                    }
                    return prefab;
                });
            }
            _InductionWindows(wiring);
        }
    }
}
