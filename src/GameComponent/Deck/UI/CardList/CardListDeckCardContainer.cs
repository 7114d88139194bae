/*
 * Card cell used in the card list grid. Initialize stores whether to show the dust price and the
 * click callback, then passes the card, owned count and deck guardian validity to the base
 * container. UpdateView uses that state to decide the dust badge, the grey-out and the owned-count
 * icon. OnClicked reports this cell back to the list that owns it.
 */
using System;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Model.Card;

namespace Mana.GameComponent.Deck.UI.CardList
{
    /// <summary>
    /// カードリストのデッキカードコンテナ
    /// </summary>
    public class CardListDeckCardContainer : DeckCardContainerBase
    {
        #region フィールド

        /// <summary>
        /// 塵数を表示するかどうか
        /// </summary>
        private bool _isDisplayDustNum;

        /// <summary>
        /// 押されたカードのコールバック
        /// </summary>
        private Action<CardListDeckCardContainer> _onClicked = _ => { };

        #endregion

        #region publicメソッド

        /// <summary> 初期化 </summary>
        /// <param name="cardInfo"><para>カード情報</para></param>
        /// <param name="numInPossession"><para>カード所持数</para></param>
        /// <param name="isDisplayDustNum"><para>塵数を表示するかどうか</para></param>
        /// <param name="isValidDeckGuardianId"><para>エレメントバランスが正常かどうか</para></param>
        /// <param name="onClicked"><para>押されたカードのコールバック</para></param>
        public void Initialize(CardInfo cardInfo, int numInPossession, bool isDisplayDustNum, bool isValidDeckGuardianId, Action<CardListDeckCardContainer> onClicked)
        {
            _isDisplayDustNum = isDisplayDustNum;
            _onClicked = onClicked;

            // デッキカード基底クラスの初期化
            Initialize(cardInfo, 0, 0, numInPossession, isValidDeckGuardianId);
        }

        /// <summary> 表示を更新 </summary>
        public override void UpdateView()
        {
            // 塵数表示
            if (_isDisplayDustNum && _deckCard.CardInfo.IsCraftable)
            {
                // The dust price is shown only when the list enables it and the card is craftable;
                // otherwise it is hidden, so a cell reused for another card keeps no stale badge.
                _deckCard.ShowDustNum(_deckCard.CardInfo.DustNumForBuy);
            }
            else
            {
                _deckCard.HideDustNum();
            }

            // グレー表示の判定(BANされている、所持数0、エレメントバランス異常時にグレー表示）
            if (_numInPossession == 0 || _deckCard.CardInfo.IsBanned() || !_isValidDeckGuardianId)
            {
                // The card is greyed out when none are owned, when it is banned, or when it is
                // invalid for the deck guardian. For example, an owned, unbanned card with a valid
                // guardian keeps its normal colour.
                _deckCard.ChangeToGrayoutColor(false);
            }
            else
            {
                _deckCard.ChangeToNormalColor();
            }

            // The owned count is shown in every case, including 0.
            _deckCard.ShowCardNumIcon(_numInPossession);
        }

        /// <summary>
        /// カードが押された時に呼ばれます
        /// </summary>
        public void OnClicked()
        {
            // The callback starts as an empty handler, so a click before Initialize does nothing.
            _onClicked(this);
        }

        #endregion
    }
}
