/*
 * Applies deck edits on the edit screen. Each add or remove first changes the UserDeck held by the
 * current DeckBaseContainer, then updates the edit container, the card list and the base
 * container, and redraws the base view. When the edit container is active, it also plays an add or
 * take animation on one reusable DeckCard. Initialize spawns that card, and SetDeckBaseContainer
 * must be called before any edit method, since each one starts with _deckBaseContainer.GetDeck().
 * After a sale, UpdateViewBySellInDeckEdit trims the edit container and rebuilds the card list.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;
using UnityEngine;


namespace Mana.GameComponent.Deck.Controller
{
    /// <summary>
    /// デッキ編集画面の制御関係を扱うコントローラー
    /// </summary>
    public class DeckEditController : GameBehaviour
    {
        #region enum

        /// <summary>
        /// Member names are passed to the animator as strings through ToString, so renaming a
        /// member changes which animation is requested.
        /// </summary>
        private enum _DeckEditAnimation
        {
            AddCard, // デッキ編集演出
            TakeCard, // 編集中のデッキからカードを外す演出
        }

        #endregion

        #region serializable private field

        [SerializeField]
        private DeckCardContainerList _deckCardContainerList;

        [SerializeField]
        private DeckDetailCardContainerList _deckDetailCardContainerList;

        [SerializeField]
        private DeckEditContainer _deckEditContainer;

        [SerializeField]
        private AnimatorHandler _deckEditAnimatorHandler;

        [SerializeField]
        private GameObject _deckCardPrefab;

        [SerializeField]
        private Transform _cardParentTransform;

        #endregion

        #region private field

        /// <summary>
        /// Set by SetDeckBaseContainer; every edit reads the UserDeck being edited from it.
        /// </summary>
        private DeckBaseContainer _deckBaseContainer;

        /// <summary>
        /// A single instance shared by the add and take animations; it is hidden whenever no
        /// animation is playing.
        /// </summary>
        private DeckCard _deckCard;

        #endregion

        #region public method

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="rootController"></param>
        public void Initialize(DeckSceneController rootController)
        {
            _deckEditContainer.Initialize();

            // カード生成
            _deckCard = CommonUITools.SpawnPrefab<DeckCard>(_deckCardPrefab, _cardParentTransform, true);
            // Enumerating a Transform visits its direct children only, so each child's scale is
            // reset to 1 while the root keeps its own scale.
            foreach (Transform tf in _deckCard.CachedTransform)
            {
                tf.localScale = Vector3.one;
            }
            // Starts hidden; AddCardToDeck and RemoveCardFromDeck show it only for the length of
            // an animation.
            _deckCard.CachedGameObject.SetActive(false);
        }

        public void SetDeckBaseContainer(DeckBaseContainer deckBaseContainer)
        {
            _deckBaseContainer = deckBaseContainer;
        }

        /// <summary>
        /// デッキにカードを追加
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        public void AddCardToDeck(CardInfo cardInfo)
        {
            UserDeck userDeck = _deckBaseContainer.GetDeck();
            // The model changes before any view, so views refreshed afterwards can read the new
            // card list.
            userDeck.AddCardId(cardInfo.ID);

            _deckEditContainer.AddCard(cardInfo);
            _deckCardContainerList.AddCardInDeck(cardInfo);
            _deckBaseContainer.AddCardInDeck(cardInfo);
            _deckBaseContainer.UpdateView(true);
            // When the edit container is inactive, the model and views are still updated but no
            // animation plays.
            if (_deckEditContainer.isActiveAndEnabled)
            {
                // The second argument is whether this card fits the deck's current guardian id.
                _deckCard.Initialize(cardInfo, cardInfo.IsValidDeckGuardianId(userDeck.GuardianId));
                _deckCard.CachedGameObject.SetActive(true);
                _deckEditAnimatorHandler.Play(_DeckEditAnimation.AddCard.ToString(), () =>
                {
                    // Hides the shared card again once the animation completes.
                    _deckCard.CachedGameObject.SetActive(false);
                }, false);
            }
        }

        /// <summary>
        /// デッキからカードを削除
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        public void RemoveCardFromDeck(CardInfo cardInfo)
        {
            UserDeck userDeck = _deckBaseContainer.GetDeck();

            // Mirrors AddCardToDeck in the same order, with the take animation.
            userDeck.RemoveCardId(cardInfo.ID);

            _deckEditContainer.RemoveCard(cardInfo);
            _deckCardContainerList.RemoveCardInDeck(cardInfo);
            _deckBaseContainer.RemoveCardInDeck(cardInfo);
            _deckBaseContainer.UpdateView(true);
            if (_deckEditContainer.isActiveAndEnabled)
            {
                _deckCard.Initialize(cardInfo, cardInfo.IsValidDeckGuardianId(userDeck.GuardianId));
                _deckCard.CachedGameObject.SetActive(true);
                _deckEditAnimatorHandler.Play(_DeckEditAnimation.TakeCard.ToString(), () =>
                {
                    _deckCard.CachedGameObject.SetActive(false);
                }, false);
            }
        }

        /// <summary>
        /// 売却のタイミングで編集中のデッキを更新
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        /// <param name="userCardPossession">ユーザーのカード所持情報</param>
        /// <param name="userCardSearchCondition">ユーザーのカード検索条件</param>
        /// <param name="usableCardInfoList">使用可能なカードinfoのリスト</param>
        public void UpdateViewBySellInDeckEdit(CardInfo cardInfo, UserCardPossession userCardPossession,
                                            UserCardSearchCondition userCardSearchCondition, List<CardInfo> usableCardInfoList)
        {
            UserDeck userDeck = _deckBaseContainer.GetDeck();

            // デッキに入っているカードを売る可能性がある場合
            if (_deckEditContainer.GetCardNumByCardId(cardInfo.ID) > userCardPossession.GetCardNumByCardId(cardInfo.ID))
            {
                _deckEditContainer.RemoveCard(cardInfo);
            }

            // The search condition is reapplied to the usable cards. Hide(true) followed by Show
            // then rebuilds the list with the updated possession counts.
            List<CardInfo> cardInfoList = userCardSearchCondition.ApplyFilter(usableCardInfoList).ToList();
            _deckCardContainerList.Hide(true);
            _deckCardContainerList.Show(cardInfoList, userDeck, userCardPossession, null);
        }
        #endregion
    }
}
