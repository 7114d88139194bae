/*
 * Each frame, calls GetSelfUser on the BattleGameInfo scene singleton and discards the result.
 */
using System.Collections.Generic;
using Mana.GameComponent;
using Mana.GameComponent.Battle.UI.Deck;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.TurnEnd;
using Mana.GameComponent.Common;
using Mana.Model.Battle;
using UnityEngine;
using Mana.Model.Card;
using UniRx;

namespace Mana.GameComponent.Battle
{
    public class DebugController : MonoBehaviour
    {

        [SerializeField] 
        private List<string> selfHandUserCardIdList;
        [SerializeField] 
        private List<string> opponentHandUserCardIdList;

        /// <summary>
        /// Unity calls Update once per frame while this component is enabled.
        /// </summary>
        private void Update()
        {
            SceneSingleton<BattleGameInfo>.Instance.GetSelfUser();
        }
    }
}
