/*
 * Scene start-up state named "init": it initializes the deck scene controller, then moves the
 * state machine to the "main" state and ends its coroutine at once.
 */
using UnityEngine;
using System.Collections;
using Mana.GameComponent.Common;
using Mana.GameComponent.Deck.Controller;

namespace Mana.GameComponent.Deck
{
    /// <summary>
    /// 初期化状態です。
    /// </summary>
    public class DeckStateInit : Mana.GameComponent.Common.ManaState
    {
        public DeckStateInit()
            : base()
        {
            this.stateName = "init";
        }

        protected override IEnumerator _Coroutine()
        {
			SceneSingleton<DeckSceneController>.Instance.Initialize();

            StateMachine.Goto("main");
            yield break;
        }
    }
}
