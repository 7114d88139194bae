/*
 * Main state of the deck scene, registered as "main", which the init state moves to; its coroutine
 * ends immediately without doing anything.
 */
using UnityEngine;
using System.Collections;

namespace Mana.GameComponent.Deck
{
    /// <summary>
    /// デッキシーンのメイン状態です。
    /// </summary>
    public class DeckStateMain : Mana.GameComponent.Common.ManaState
    {
        public DeckStateMain()
            : base()
        {
            this.stateName = "main";
        }

        protected override IEnumerator _Coroutine()
        {
			yield break;
        }
    }
}
