using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Deck;
using Mana.GameComponent.Deck.Controller;
using Mana.GameComponent.Deck.UI.Common;
using Mana.GameComponent.Deck.UI.CardList;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.Modal;
using Mana.GameComponent.Deck.UI.Recipe;
using Mana.Scene;
using UnityEngine;
using Mana.Start;
using Xunit;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The deck scene as its scene file lays it out: the root (DeckSceneRoot), the state machine with the init and
    /// main states, and the scene controller with its controllers, containers and windows wired; started on the
    /// engine loop until the main state runs.
    /// </summary>
    internal sealed class DeckScene
    {
        private static readonly Type[] _ModalWindows =
        {
            typeof(DeckIllegalModalWindow), typeof(CardDetailEditModalWindow), typeof(DeckEditCancelConfirmModalWindow), typeof(DeckResetConfirmModalWindow),
            typeof(DeckResetToastWindow), typeof(DeckHelpModalWindow), typeof(CardDetailModalWindow),
            typeof(CardListCreateConfirmModalWindow), typeof(CardListCreateToastWindow), typeof(CardListBreakAlertModalWindow),
            typeof(CardListBreakConfirmModalWindow), typeof(CardListBreakToastWindow), typeof(RecipeSetDeckModalWindow),
            typeof(RecipeCardShortModalWindow), typeof(CardSearchModalWindow), typeof(CardListSearchModalWindow),
            typeof(DeckBanCardListModalWindow), typeof(ConfirmDeckModalWindow), typeof(GuardianDetailModalWindow),
            typeof(SkillDetailModalWindow), typeof(CommonModalWindow), typeof(Mana.GameComponent.Story.UI.Modal.StageDetailModalWindow),
            typeof(Mana.GameComponent.Story.UI.Modal.LockedWorldDetailModalWindow),
        };

        public DeckSceneRoot Root { get; private set; }

        public ManaStateMachine StateMachine { get; private set; }

        public DeckSceneController Controller { get; private set; }

        public DeckTransitionController Transition
        {
            get { return Controller.TransitionController; }
        }

        /// <summary>
        /// The Resources folder of the build: the text table the localization reads (empty: keys stand for texts).
        /// </summary>
        public static void UseResources()
        {
            var folder = System.IO.Directory.CreateTempSubdirectory("deck-scene").FullName;
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(folder, "Texts"));
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "Texts", "Japanese.json"), "{}");
            Resources.RootPath = folder;
        }

        /// <summary>
        /// The wiring of the deck-related screens (the deck scene; the story and casual scenes' deck select and windows).
        /// </summary>
        public static SceneWiring NewWiring()
        {
            var wiring = new SceneWiring()
                .Prefab("DeckEditController._deckCardPrefab", typeof(DeckCard))
                .Prefab("DeckCard._cardCommonPrefab", typeof(CardCommon))
                .Prefab("DeckCardContainerBase._deckCardPrefab", typeof(DeckCard))
                .Prefab("DeckSelectContainer._deckBaseContainerPrefab", typeof(DeckBaseContainer))
                .Prefab("EditableDeckSelectContainer._deckNewContainerPrefab", typeof(DeckNewContainer))
                .Prefab("DeckAllianceContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("CardListContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("CardListContainer._allianceAllTogglePrefab", typeof(AllianceAllToggle))
                .Prefab("DeckEditContainer._allianceTogglePrefab", typeof(AllianceToggle))
                .Prefab("DeckEditContainer._allianceAllTogglePrefab", typeof(AllianceAllToggle))
                .Prefab("CardListDeckCardContainerList._cardContainerPrefab", typeof(CardListDeckCardContainer))
                .Prefab("DeckGuardianContainer._guardianItemPrefab", typeof(GuardianItem))
                .Prefab("CardThumbnailScrollViewContainer._cardThumbnailPrefab", typeof(CardThumbnail))
                .Prefab("DeckCardContainerList._cardContainerPrefab", typeof(DeckEditDeckCardContainer))
                .Prefab("DeckDetailCardContainerList._cardContainerPrefab", typeof(DeckDetailDeckCardContainer))
                .Prefab("CardDetailModalWindow._craftToolUIPrefab", typeof(CraftToolUI))
                .Prefab("CardDetailModalWindow._cardDetailCommonPrefab", typeof(CardDetailCommon))
                .Prefab("CardListBreakAlertModalWindow._cardBreakAlertItemPrefab", typeof(CardBreakAlertItem))
                .Prefab("DeckRecipeContainer._deckRecipeBaseContainerPrefab", typeof(DeckRecipeBaseContainer))
                .Prefab("DeckRecipeContainer._deckRecipeDeckCardContainerPrefab", typeof(DeckRecipeDeckCardContainer))
                .Prefab("RecipeLabelContainer._recipeLabelPrefab", typeof(RecipeLabel))
                .Prefab("RecipeSetDeckModalWindow._recipeSetDeckToggleItemPrefab", typeof(RecipeSetDeckToggleItem));
            foreach (var name in new[] { "DeckBaseContainer", "DeckAllianceContainer", "DeckGuardianContainer", "DeckLandingContainer", "DeckRecipeBaseContainer" })
            {
                wiring.Sibling(name, typeof(Mana.Library.Animation.AnimatorHandler));
            }
            wiring.Sibling("CardListContainer", typeof(Mana.Library.Animation.ScreenAnimatorHandler))
                .Sibling("AllianceToggle", typeof(UnityEngine.UI.Toggle))
                .Sibling("AllianceAllToggle", typeof(UnityEngine.UI.Toggle))
                .Sibling("RecipeSetDeckToggleItem", typeof(UnityEngine.UI.Toggle))
                .Sibling("CardThumbnail", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("DeckEditDeckCardContainer", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .OwnReference(typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("DeckDetailDeckCardContainer", typeof(UIEventTrigger), typeof(UIGameButton), typeof(UIFlick))
                .Sibling("TextLocalization", typeof(UnityEngine.UI.Text))
                .Sibling("Ticker", typeof(UnityEngine.UI.Text), typeof(TextLocalization))
                .Sibling("Hyphenation", typeof(UnityEngine.UI.Text))
                .Sibling("UIImageSplitAlpha", typeof(UnityEngine.UI.Image))
                .Sibling("UIRawImageSplitAlpha", typeof(UnityEngine.UI.RawImage))
                .Sibling("UIScrollSnap", typeof(UnityEngine.UI.ScrollRect))
                .Sibling("Image", typeof(UIImageSplitAlpha))
                .Sibling("RawImage", typeof(UIRawImageSplitAlpha))
                .Sibling("Text", typeof(Mana.GameComponent.Common.UI.UGUICustom.Hyphenation.Hyphenation))
                .Sibling("ScrollRect", typeof(UnityEngine.UI.RectMask2D))
                .Sibling("Transform", typeof(UnityEngine.UI.VerticalLayoutGroup));
            // The icon stores of the scene file hold one picture per alliance, guardian and rarity id.
            wiring.Configure("ResourceStore", store =>
            {
                var list = (System.Collections.IList)typeof(ResourceStore).GetField("_resourceList", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(store);
                for (int key = 0; key <= 1100; key++)
                {
                    var resource = new Mana.GameComponent.Common.Resource();
                    typeof(Mana.GameComponent.Common.Resource).GetField("_key", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(resource, key.ToString());
                    list.Add(resource);
                }
            });
            wiring.Override("ModalWindowManager._modalWindowPrefabList", _ => _ModalWindows.Select(type => wiring.BuildPrefab(type)).ToList());

            return wiring;
        }

        public static DeckScene Start()
        {
            UseResources();
            var wiring = NewWiring();
            var rootObject = SceneWiring.NewObject("DeckSceneRoot");
            rootObject.SetActive(false);
            var scene = new DeckScene();
            scene.Root = rootObject.AddComponent<DeckSceneRoot>();
            var stateObject = SceneWiring.NewObject("StateMachine");
            stateObject.transform.SetParent(rootObject.transform, false);
            scene.StateMachine = stateObject.AddComponent<ManaStateMachine>();
            stateObject.AddComponent<DeckStateInit>();
            stateObject.AddComponent<DeckStateMain>();
            scene.Controller = wiring.Build<DeckSceneController>("DeckSceneController", rootObject.transform);
            rootObject.SetActive(true);

            EngineLoop.RunUntil(() => scene.StateMachine.CurrentState != null && scene.StateMachine.CurrentState.StateName == "main", 30);
            return scene;
        }

        /// <summary>
        /// Nothing went wrong on the frames the scene ran, but for fades of a canvas group the card thumbnail list never
        /// sets, or whose target an earlier scene took down (DOTween's safe mode only logs those; the stand-in reports them).
        /// </summary>
        public static void AssertNoErrors()
        {
            var errors = EngineLoop.Exceptions.Where(e => !(e is System.NullReferenceException && e.StackTrace.Contains("DG.Tweening.ShortcutExtensions"))).ToList();
            Assert.True(errors.Count == 0, string.Join("\n", errors.Select(e => e.ToString())));
        }

        /// <summary>
        /// A flick up on the owned card's tile: the flick starts where the finger goes down and ends 100 points higher.
        /// </summary>
        internal static void FlickUp(DeckScene scene, uint cardId)
        {
            var tile = scene.Controller.GetComponentInChildren<DeckCardContainerList>(true)
                .GetComponentsInChildren<DeckEditDeckCardContainer>(true)
                .First(container => container.CardInfo != null && container.CardInfo.ID == cardId);
            var flick = tile.GetComponent<Mana.GameComponent.Common.UI.UGUICustom.UIFlick>();
            flick.enabled = true;
            flick.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null) { pressPosition = new Vector2(0f, 0f) });
            flick.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(0f, 100f) });
            scene.Settle(10);
        }

        /// <summary>
        /// Runs frames until the animations and tweens of a move have played out.
        /// </summary>
        public void Settle(int frames = 90)
        {
            EngineLoop.RunFrames(frames);
        }
    }
}
