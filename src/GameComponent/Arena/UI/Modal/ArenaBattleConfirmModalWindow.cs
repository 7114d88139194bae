/*
 * Confirmation dialog that lists the banned card names before the base yes-or-no window opens.
 */
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    public class ArenaBattleConfirmModalWindow : YesOrNoModalWindow
    {
        [SerializeField]
        private Text _bannedCardNameListText;


        public void Show(List<CardInfo> bannedCardInfoList)
        {
            // Names are joined by newlines, e.g. cards A, B and C become three lines. Aggregate
            // without a seed throws on an empty list.
            _bannedCardNameListText.text = bannedCardInfoList.Select(cardInfo => cardInfo.Name).Aggregate((a, b) => a + "\n" + b);

            Show();
        }
    }
}
