using System.Linq;
using Mana.GameComponent.Common;
using Mana.GameComponent.Deck.Controller;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Start;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Mana.Tests.Deck
{
    /// <summary>
    /// The deck scene as the program builds it (Program.BuildScene: the root, the init and main states, the scene
    /// controller laid out by start/Scenes/Deck.cs), started on the engine loop until the main state runs.
    /// </summary>
    internal sealed class DeckScene
    {
        public ManaStateMachine StateMachine { get; private set; }

        public DeckSceneController Controller { get; private set; }

        public DeckTransitionController Transition
        {
            get { return Controller.TransitionController; }
        }

        public static DeckScene Start()
        {
            Program.UseResources();
            var root = Program.BuildScene("Deck");
            var scene = new DeckScene
            {
                StateMachine = root.GetComponentInChildren<ManaStateMachine>(),
                Controller = root.GetComponentInChildren<DeckSceneController>(),
            };
            EngineLoop.RunUntil(() => scene.StateMachine.CurrentState != null && scene.StateMachine.CurrentState.StateName == "main", 30);
            return scene;
        }

        /// <summary>
        /// The scenes a switch loads from now on are built as the program builds them; the battle scene (the battle's
        /// own part) is not: the parameter the switch hands it is kept in <see cref="BattleParam"/>.
        /// </summary>
        public static void BuildSwitchedScenes()
        {
            BattleParam = null;
            UnityEngine.SceneManagement.SceneManager.SceneLoader = name =>
            {
                if (name == "BattleScene")
                {
                    BattleParam = (Mana.Model.SceneParameter.BattleSceneParam)TeldaRel.Scene.SceneSwitchManager.GetParameterAndDelete();
                    return;
                }
                Program.BuildScene(name);
            };
        }

        /// <summary>What the last switch to the battle scene handed over.</summary>
        public static Mana.Model.SceneParameter.BattleSceneParam BattleParam { get; private set; }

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
        /// A flick up on the owned card's tile as the engine delivers it: the tile's enabled handlers get the begin (a
        /// vertical first move), the drag and the end 100 points above where the finger went down.
        /// </summary>
        internal static void FlickUp(DeckScene scene, uint cardId)
        {
            var tile = scene.Controller.GetComponentInChildren<DeckCardContainerList>(true)
                .GetComponentsInChildren<DeckEditDeckCardContainer>(true)
                .First(container => container.CardInfo != null && container.CardInfo.ID == cardId);
            _Send<IBeginDragHandler>(tile, h => h.OnBeginDrag(new PointerEventData(null) { delta = new Vector2(0f, 10f) }));
            _Send<IDragHandler>(tile, h => h.OnDrag(new PointerEventData(null) { delta = new Vector2(0f, 90f), position = new Vector2(0f, 100f) }));
            _Send<IEndDragHandler>(tile, h => h.OnEndDrag(new PointerEventData(null) { position = new Vector2(0f, 100f) }));
            scene.Settle(10);
        }

        /// <summary>As Unity's ExecuteEvents: the object's active and enabled handlers, gathered before any is called.</summary>
        private static void _Send<T>(Component tile, System.Action<T> call)
        {
            tile.GetComponents<T>().Where(h => ((Behaviour)(object)h).isActiveAndEnabled).ToList().ForEach(call);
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
