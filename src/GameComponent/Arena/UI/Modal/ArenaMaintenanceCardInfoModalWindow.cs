/*
 * Lists the names of arena-banned cards, one per line, then opens the window.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.Model.Card;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Arena.UI.Modal
{
    /// <summary>
    /// アリーナのタイトル画面，重要なお知らせ一覧モーダルの，カード変更お知らせボタンを押したときに登場するモーダル
    /// アリーナで使用できないカード一覧を表示する
    /// </summary>
    public class ArenaMaintenanceCardInfoModalWindow : ModalWindow
    {
        [SerializeField]
        private Text _bannedCardNameListText;

        public void Show(List<CardInfo> bannedCardInfoList)
        {
            // Aggregate without a seed needs at least one card; an empty list throws
            // InvalidOperationException before Show is reached.
            _bannedCardNameListText.text = bannedCardInfoList.Select(cardInfo => cardInfo.Name).Aggregate((a, b) => a + "\n" + b);

            Show();
        }
    }
}
