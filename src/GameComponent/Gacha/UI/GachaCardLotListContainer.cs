/*
 * Manages the drop-rate panel: a pooled, scrollable list of card rows, per-rarity probability
 * texts for normal and guaranteed rates, the page text, and switching of tabs and subtitles.
 * Initialize must run before CreateCardList, because the rows come from the object pool it
 * creates. Each row's texture-load subscriptions are collected, so DestroyAllCardList can cancel
 * them together before returning the rows to the pool. Row taps and the OK button are forwarded
 * through touchCardListHandler and touchHandler, which are no-ops until assigned.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.Model.Card;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Mana.Scene;

namespace Mana.GameComponent.Gacha.UI
{
    public class GachaCardLotListContainer : GameBehaviour
    {
        private const int                  _PAGE_MAX_NUM        = 10;
        [SerializeField] private Text      _pageText            = null; // ページ数表示テキスト
        [SerializeField] private Text      _cautionText         = null;
        [SerializeField] private Text      _subTitleText        = null;

        [SerializeField] private ScrollRect              _scrollRect                 = null;
        [SerializeField] private Transform               _cardScrollParent           = null; // カードリストスクロールビューの親
        [SerializeField] private GameObject              _cardListPrefab             = null; // カードリストプレハブ
        [SerializeField] private GameObject              _cardNoneText               = null; // カードリストが存在しないなら表示するテキストオブジェクト
        [SerializeField] private GameObject              _sideArrowContainer         = null; // サイド矢印関連コンテナ
        [SerializeField] private List<Text>              _normalRarityLotTextList    = new List<Text>(); // 通常レアリティ確率リスト（表示切替はコントローラから行うので、注意！！）
        [SerializeField] private List<Text>              _assuranceRarityLotTextList = new List<Text>(); // 保証レアリティ確率リスト（表示切替はコントローラから行うので、注意！！）
        [SerializeField] private GameObject              _4tabContainer              = null; // 4タブのオブジェクト
        [SerializeField] private GameObject              _3tabContainer              = null; // 3タブのオブジェクト

        public System.Action                touchHandler          = () => {};
        public System.Action<CardInfo>      touchCardListHandler  = a => {};

        /// <summary>
        /// Holds the disposables returned by CardLotListContainer.SetCardInfo for every live row.
        /// </summary>
        private UniRx.CompositeDisposable _setCardInfoSubscriptions = new UniRx.CompositeDisposable();
        /// <summary>
        /// Rows taken from the pool since the last DestroyAllCardList, kept so each can be released
        /// back to it.
        /// </summary>
        private List<GameObject>          _cardList                 = new List<GameObject>();
        private ObjectPool                _objectPool               = null;

        // 初期化処理
        public void Initialize()
        {
            _objectPool = new ObjectPool( _cardListPrefab, _PAGE_MAX_NUM );
            _objectPool.Initialize( null );
        }

        // カードオープン演出時にリスト内のカードが増える必要があるので、ここで親を変える（カード演出が終わったら、親を戻す）
        public void AddResultCard( GameObject cardObject )
        {
            // The card moves under the same parent as the pooled rows so it appears in the
            // scrolled list; scale is reset to one because reparenting keeps the world scale and
            // can change the local scale.
            cardObject.transform.SetParent( _cardScrollParent );
            cardObject.transform.localScale = Vector3.one;
        }
        public void SetActiveRarityLot( bool active )
        {
            _normalRarityLotTextList.ForEach( rarityLot => rarityLot.gameObject.SetActive( active ) );
            _assuranceRarityLotTextList.ForEach( rarityLot => rarityLot.gameObject.SetActive( active ) );

            // Showing the rates selects the GEM comment key, and hiding them selects the DUST key.
            _cautionText.text = GameSingleton<LocalizationManager>.Instance.GetText( ( active ) ? "GACHA_CARD_LOT_LIST_COMMENT_GEM" : "GACHA_CARD_LOT_LIST_COMMENT_DUST" );
        }

        // レアリティの排出確率を表示する
        public void SetRarityLot( int rarityIndex, string probability, bool showNormal )
        {
            // シークビハインドが15回目以降の場合、保証違うタブに保証枠が2個表示されたりして、保証テキスト配列外である場合があるので、
            // 配列外の場合は何もしない ※ ここで判定するのは明確に判定できないため、処理済
            if ( showNormal )
            {
                // 通常のレアリティ確率
                _normalRarityLotTextList[rarityIndex].text = probability;
            }
            else if ( rarityIndex < _assuranceRarityLotTextList.Count )
            {
                // 保証レアリティ確率
                _assuranceRarityLotTextList[rarityIndex].text = probability;
            }

            // This runs on both branches, even when the index was skipped: an empty probability
            // string shows the no-cards text and any other value hides it, so the last call
            // decides.
            _cardNoneText.SetActive( ( probability == string.Empty ) ? true : false );
        }

        public void SetPage( int page, int maxPage, int cardNum )
        {
            // An empty list hides the page text and arrows and shows the no-cards text.
            if ( cardNum == 0 )
            {
                _cardNoneText.SetActive( true );
                _pageText.text = string.Empty;
                _sideArrowContainer.SetActive( false );
            }
            else
            {
                _cardNoneText.SetActive( false );
                // page is zero-based, so page 0 with maxPage 3 shows 1/3.
                _pageText.text = string.Format( "{0:D}/{1:D}", page + 1, maxPage );
                _sideArrowContainer.SetActive( true );
            }
        }

        public void CreateCardList( CardInfo cardInfo, string probability )
        {
            GameObject cardListObject     = _objectPool.Get();
            cardListObject.transform.SetParent( _cardScrollParent );

            CardLotListContainer cardList = cardListObject.GetComponent<CardLotListContainer>();
            cardList.CachedTransform.localScale = Vector3.one;
            // The row's load subscriptions join the shared composite so DestroyAllCardList can
            // dispose them; onClickHandler is overwritten rather than added to, so a reused row
            // fires only this container's handler.
            cardList.SetCardInfo( cardInfo, probability ).AddTo( _setCardInfoSubscriptions );
            cardList.onClickHandler       = OnClickCardList;
            _cardList.Add( cardListObject );
        }

        public void DestroyAllCardList()
        {
            // The scroll returns to the top so the next list starts at its first row.
            _scrollRect.verticalNormalizedPosition = 1f;
            // Clear disposes the pending texture loads before the rows go back to the pool, so a
            // late texture cannot land on a row reused for another card.
            _setCardInfoSubscriptions.Clear();
            _cardList.ForEach( card => _objectPool.Release( card, true ) );
            _cardList.Clear();
        }


        /*
         * UIタッチイベント
         */
        // 出現率確認リストカード列クリック
        public void OnClickCardList( CardInfo cardInfo )
        {
            touchCardListHandler( cardInfo );
        }

        // OKボタンタップ
        public void OnClickExecute()
        {
            touchHandler();
        }

        // レアリティごとの出現率リストへの切り替え
        public void ChangeCardLotList(bool showNormal,bool isRankUpSaleGacha = false)
        {
            // Normal rates use the four-tab layout with the _2 subtitle keys, and guaranteed rates
            // use the three-tab layout with the _1 keys; isRankUpSaleGacha only switches to the
            // rank-up-sale variants.
            if (showNormal)
            {
                // 通常のレアリティ確率表示
                if ( isRankUpSaleGacha )
                {
                    _subTitleText.text  = GameSingleton<LocalizationManager>.Instance.GetText("GACHA_SCENE_CARD_LOT_LIST_SUB_TITLE_FOR_RANK_UP_SALE_GACHA_2");
                }
                else
                {
                    _subTitleText.text  = GameSingleton<LocalizationManager>.Instance.GetText("GACHA_SCENE_CARD_LOT_LIST_SUB_TITLE_2");
                }
                _4tabContainer.SetActive(true);
                _3tabContainer.SetActive(false);
            }
            else
            {
                // 保証レアリティ確率表示
                if ( isRankUpSaleGacha )
                {
                    _subTitleText.text  = GameSingleton<LocalizationManager>.Instance.GetText("GACHA_SCENE_CARD_LOT_LIST_SUB_TITLE_FOR_RANK_UP_SALE_GACHA_1");
                }
                else
                {
                    _subTitleText.text  = GameSingleton<LocalizationManager>.Instance.GetText("GACHA_SCENE_CARD_LOT_LIST_SUB_TITLE_1");
                }
                _4tabContainer.SetActive(false);
                _3tabContainer.SetActive(true);
            }
        }
    }
}
