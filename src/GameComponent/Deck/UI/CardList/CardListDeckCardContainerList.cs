/*
 * Paged grid of card cells. Initialize spawns a fixed pool of _chunkSize cells once and hooks up
 * the pager, and every page reuses that pool. Show splits the cards into pages of _chunkSize,
 * builds an argument list for each page and passes the page count to the pager. A page move fades
 * the grid out and back in, in a direction that follows the page order, and then fills the cells
 * one per frame through a coroutine held in a SerialDisposable. Because Show adds to the page map,
 * Hide, which clears it, must run between two Show calls.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

namespace Mana.GameComponent.Deck.UI.CardList
{
    /// <summary>
    /// カードリストでのデッキカードコンテナのリスト
    /// </summary>
    public class CardListDeckCardContainerList : GameBehaviour
    {
        #region フィールド

        /// <summary>
        /// アニメーターからのトリガー時の名前
        /// </summary>
        private enum DeckCardContainerAnimationTrigger
        {
            FadeOutToLeft,
            FadeInFromLeft,
            FadeOutToRight,
            FadeInFromRight
        }

        /// <summary>
        /// 1ページ当たりのデッキカードコンテナの数
        /// </summary>
        [SerializeField]
        [Tooltip("1ページ当たりの表示数")]
        private int _chunkSize = 9;
        
        /// <summary>
        /// ページャ
        /// </summary>
        [SerializeField]
        private UIPager _pager;

        /// <summary>
        /// デッキカードコンテナの親Transform
        /// </summary>
        [SerializeField]
        private Transform _deckCardContainerParentTransform;

        /// <summary>
        /// デッキカードコンテナの親コンポーネント
        /// </summary>
        [SerializeField]
        private CanvasGroup _deckCardContainerParentCanvasGroup;

        /// <summary>
        /// デッキカードコンテナのアニメーターハンドラー
        /// </summary>

        [SerializeField]
        private AnimatorHandler _deckCardContainerAnimatorHandler;

        /// <summary>
        /// 演出にかかる時間
        /// </summary>
        [SerializeField]
        private float _fadeInDuration = 0.6f;

        /// <summary>
        /// 演出開始までにかかる時間
        /// </summary>
        [SerializeField]
        private float _fadeInDelay = 0.3f;

        /// <summary>
        /// カードコンテナ生成元
        /// </summary>
        [SerializeField]
        private GameObject _cardContainerPrefab;
        
        /// <summary>
        /// 表示するカードが無い時のテキストのコンテナ
        /// </summary>
        [SerializeField] 
        private GameObject _noDeckCardTextContainer;

        /// <summary>
        /// 可視化フラグ
        /// </summary>
        private bool _visible;

        /// <summary>
        /// キャンバスグループ
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// カードIdをキーとしたデッキカードコンテナのマップ
        /// </summary>
        private Dictionary<uint, CardListDeckCardContainer> _deckCardContainerMap
            = new Dictionary<uint, CardListDeckCardContainer>();

        /// <summary>
        /// デッキカードコンテナのリスト
        /// </summary>
        private List<CardListDeckCardContainer> _deckCardContainerList
            = new List<CardListDeckCardContainer>();

        /// <summary>
        /// ページインデックスをキーとしたデッキカードコンテナ側の引数のリストのマップ
        /// </summary>
        private Dictionary<int, List<DeckCardContainerArg>> _pageIndexToArgListMap
            = new Dictionary<int, List<DeckCardContainerArg>>();

        /// <summary>
        /// カードIDをキーとしたデッキカードコンテナ側の引数のマップ
        /// </summary>
        private Dictionary<uint, DeckCardContainerArg> _cardIdToArgMap
            = new Dictionary<uint, DeckCardContainerArg>();

        /// <summary>
        /// カード表示用のコルーチンを複数重ねないための変数
        /// </summary>
        private SerialDisposable _coroutineSubscription = new SerialDisposable();

        /// <summary>
        /// 塵表示フラグ
        /// </summary>
        private bool _isDisplayDustNum;

        /// <summary>
        /// デッキガーディアンカードのID
        /// </summary>
        private uint _deckGuardianId;

        #endregion

        #region props

        /// <summary>
        /// 可視性
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                if (_canvasGroup != null)
                {
                    _canvasGroup.alpha = _visible ? 1 : 0;
                    _canvasGroup.blocksRaycasts = _visible;
                }
            }
        }
        #endregion

        #region event

        /// <summary>
        /// デッキカードがクリックされた時
        /// </summary>
        public event Action<CardInfo> onDeckCardClicked = _ => { };
        #endregion

        #region publicメソッド

        /// <summary> 初期化 </summary>
        public void Initialize()
        {
            // Tying the SerialDisposable to this component disposes any running fill coroutine
            // when the component is destroyed.
            _coroutineSubscription.AddTo(this);
            // The pool size equals the page size, so a page never needs more cells than exist;
            // with 9 per page, cells 0 to 8 serve every page.
            for (int i = 0; i < _chunkSize; i++)
            {
                _deckCardContainerList.Add(CommonUITools.SpawnPrefab<CardListDeckCardContainer>(_cardContainerPrefab, _deckCardContainerParentTransform));
            }

            _canvasGroup = GetComponent<CanvasGroup>();

            _pager.Initialize();
            // Page moves reported by the pager are handled by _OnUpdatePage.
            _pager.onPageMoveStartCallback += _OnUpdatePage;
        }

        /// <summary>
        /// カードリストの表示
        /// </summary>
        public void Show(List<CardInfo> cardInfoList, UserCardPossession userCardPossession, bool isDisplayDustNum, int pageIndex = 0, uint deckGuardianId = 0)
        {
            CachedGameObject.SetActive(true);
            Visible = true;

            // The empty-list message appears only when there are no cards at all.
            _noDeckCardTextContainer.SetActive(cardInfoList.Count == 0);
            _deckGuardianId = deckGuardianId;
            _isDisplayDustNum = isDisplayDustNum;

            // カードのページ初期化
            _InitializePageIndexToArgListMap(cardInfoList, userCardPossession);

            // With 20 cards and 9 per page this gives ceil(20 / 9) = 3 pages holding 9, 9 and 2
            // cards; 0 cards give 0 pages.
            var pageCount = (int) Math.Ceiling((double) cardInfoList.Count / _chunkSize);

            // コンテナの表示の切り替え
            _deckCardContainerParentCanvasGroup.alpha = pageCount > 0 ? 1 : 0;
            // With 0 pages the cell area becomes transparent and stops taking clicks, so only the
            // empty-list message is shown.
            _deckCardContainerParentCanvasGroup.blocksRaycasts = pageCount > 0;

            // The pager receives the page count and the starting page; Reload passes the page the
            // grid was showing.
            _pager.InitializeView(pageCount, pageIndex);
        }

        /// <summary> カードリストの現在のページ番号を取得 </summary>
        public int GetCurrentPageIndex()
        {
            return _pager.CurrentPageIndex;
        }

        /// <summary> カードリストの非表示 </summary>
        public void Hide()
        {
            // 非表示にする前にフレーム前面になってしまったコンテナを最背面に戻す
            if (_pageIndexToArgListMap.ContainsKey(_pager.CurrentPageIndex))
            {
                // Only the cells used by the current page, the first argList.Count of them, get
                // the Back trigger, since the others were deactivated when the page was laid out.
                var argList = _pageIndexToArgListMap[_pager.CurrentPageIndex];
                for (var i = 0; i < argList.Count; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back, null);
                }
            }

            // This stops a fill coroutine that is still running, so it does not keep writing into
            // cells after the data below is cleared.
            if (_coroutineSubscription.Disposable != null)
            {
                _coroutineSubscription.Disposable.Dispose();
            }
            // Clearing is required because _InitializePageIndexToArgListMap adds to any page list
            // that already exists; without it, a second Show would place the new cards after the
            // old ones.
            _pageIndexToArgListMap.Clear();
            _cardIdToArgMap.Clear();
            _deckCardContainerMap.Clear();

            Visible = false;
        }

        #endregion

        #region privateメソッド
        /// <summary>
        /// ページ変更時
        /// </summary>
        /// <param name="prevPageIndex"> 変更前ページインデックス </param>
        /// <param name="nextPageIndex"> 変更後ページインデックス </param>
        /// <param name="isInitialization"><para>初期表示かどうか</para></param>
        private void _OnUpdatePage(int prevPageIndex, int nextPageIndex, bool isInitialization)
        {
            // The page must be in the map; Show builds it for indexes 0 to pageCount - 1.
            var argList = _pageIndexToArgListMap[nextPageIndex];
            // カード送り方向に合わせてアニメーションを変更
            DeckCardContainerAnimationTrigger fadeOutTrigger;
            DeckCardContainerAnimationTrigger fadeInTrigger;
            // Moving forward, or staying on the same page, slides out to the left and in from the
            // right, and moving back does the mirror image. For example, going from page 2 to page
            // 1 uses FadeOutToRight and then FadeInFromLeft.
            if (prevPageIndex <= nextPageIndex)
            {
                fadeOutTrigger = DeckCardContainerAnimationTrigger.FadeOutToLeft;
                fadeInTrigger = DeckCardContainerAnimationTrigger.FadeInFromRight;
            }
            else
            {
                fadeOutTrigger = DeckCardContainerAnimationTrigger.FadeOutToRight;
                fadeInTrigger = DeckCardContainerAnimationTrigger.FadeInFromLeft;
            }

            // フェード演出によって見た目が歪むとHitTestがうまく動かないので、演出中は必ずコンテナを非表示にして、
            // 演出の間にscale, anchorPosをリセットして変更対象のみ表示する

            // コンテナ全体をフェードアウトさせ、コンテナ内のカード情報を表示した後、フェードイン
            Action fadeOutAction = () =>
            {
                // With 2 cards on the last page and 9 cells, cells 2 to 8 are deactivated here and
                // cells 0 and 1 are activated below.
                for (int i = argList.Count; i < _chunkSize; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(false);
                }
                for (int i = 0; i < argList.Count; i++)
                {
                    var container = _deckCardContainerList[i];
                    container.CachedGameObject.SetActive(true);
                    // NOTE: コンテナシフトアニメーションの途中位置に存在する場合に、
                    // 呼び出し元からHideが呼び出されるとコンテナ表示が歪んでしまうのでここで強制終了させる
                    container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.Back, null);
                }
            };
            // コンテナをフェードインさせる前に、コンテンツ内のカード情報の更新を行う
            Action fadeInAction = () =>
            {
                // Assigning a new Disposable to the SerialDisposable disposes the previous
                // subscription, so a fill still running for an earlier page stops when this one
                // starts.
                _coroutineSubscription.Disposable = Observable.FromCoroutine(() => _UpdateCardList(nextPageIndex))
                    .Subscribe();
            };

            // 初期化の場合はアニメーションを行わない
            if (isInitialization)
            {
                // The initial layout runs both steps at once, with no animation.
                fadeOutAction();
                fadeInAction();
                return;
            }

            // The fade-out plays first. When it ends, the cells are laid out and the fade-in
            // plays, and the fill starts only after the fade-in ends.
            _deckCardContainerAnimatorHandler.Play(fadeOutTrigger.ToString(), () =>
            {
                fadeOutAction();
                _deckCardContainerAnimatorHandler.Play(fadeInTrigger.ToString(), fadeInAction);
            });
        }

        /// <summary> 1ページ分の一覧更新 </summary>
        private IEnumerator _UpdateCardList(int pageIndex)
        {
            // A page that is not in the map ends the fill without touching any cell.
            if (!_pageIndexToArgListMap.ContainsKey(pageIndex))
            {
                yield break;
            }

            var argList = _pageIndexToArgListMap[pageIndex];

            for (var i = 0; i < argList.Count; i++)
            {
                // Cell i shows the page's i-th card, which matches the cells activated in the
                // fade-out step.
                var container = _deckCardContainerList[i];
                var containerArg = argList[i];
                // The dust flag and the deck guardian ID both come from the last Show, and
                // validity for the guardian is checked card by card.
                container.Initialize(
                    containerArg.CardInfo,
                    containerArg.NumInPossession,
                    _isDisplayDustNum,
                    containerArg.CardInfo.IsValidDeckGuardianId(_deckGuardianId),
                    _OnDeckCardClicked);
                _deckCardContainerMap[containerArg.CardInfo.ID] = container;
                container.PlayAnimation(DeckCard.DeckCardAnimationTrigger.BackToFront, null);
                // 生成処理が複数フレームに渡ることで表示負荷が分散する
                // 1フレーム飛ばして1フレームにかかる表示負荷を下げる
                yield return null;
            }
        }
        #endregion

        #region イベントハンドラ

        /// <summary> デッキカードコンテナの押下時 </summary>
        /// <param name="container"> カード情報とカード所持情報のコンテナ </param>
        private void _OnDeckCardClicked(CardListDeckCardContainer container)
        {
            // The cell passes itself back, and only its card info is raised to subscribers.
            onDeckCardClicked(container.CardInfo);
        }

        /// <summary> ページインデックスをキーとしたデッキカードコンテナの引数のマップの初期化 </summary>
        /// <param name="cardInfoList"><para>カード一覧</para></param>
        /// <param name="userCardPossession"><para>カード所持数クラス</para></param>
        private void _InitializePageIndexToArgListMap(List<CardInfo> cardInfoList, UserCardPossession userCardPossession)
        {
            // 表示したい順にデッキカードコンテナの引数のリストを作成
            var deckCardContainerArgList = cardInfoList
                .Select(cardInfo => new DeckCardContainerArg(cardInfo, userCardPossession.GetCardNumByCardId(cardInfo.ID)))
                .ToList();

            // デッキカードコンテナの引数を固定数で区切り、ページインデックスをキーとしたマップを作成
            var pageIndex = 0;
            // Owned counts are read once, when Show runs. For example, 20 args at 9 per page
            // become page 0 with args 0 to 8, page 1 with 9 to 17 and page 2 with 18 and 19. Each
            // arg is also indexed by card ID, and a repeated ID keeps only the last arg.
            foreach (var chunkedArgList in deckCardContainerArgList.Chunk(_chunkSize))
            {
                foreach (var containerArg in chunkedArgList)
                {
                    if (!_pageIndexToArgListMap.ContainsKey(pageIndex))
                    {
                        _pageIndexToArgListMap[pageIndex] = new List<DeckCardContainerArg>();
                    }
                    _pageIndexToArgListMap[pageIndex].Add(containerArg);
                    _cardIdToArgMap[containerArg.CardInfo.ID] = containerArg;
                }
                pageIndex += 1;
            }
        }

        /// <summary> デッキカードコンテナ用の引数を表すクラス</summary>
        private class DeckCardContainerArg
        {
            /// <summary> 新規インスタンス生成 </summary>
            /// <param name="cardInfo"><para>カード情報</para></param>
            /// <param name="numInPossession"><para>カード所持数</para></param>
            public DeckCardContainerArg(CardInfo cardInfo, int numInPossession)
            {
                // A holder that pairs a card with the owned count captured when the page map was
                // built.
                CardInfo = cardInfo;
                NumInPossession = numInPossession;
            }
            #region props
            /// <summary> カード情報</summary>
            public CardInfo CardInfo { get; private set; }
            /// <summary> カード所持数</summary>
            public int NumInPossession { get; private set; }
            #endregion
        }
        #endregion
    }
}
