/*
 * Card list screen of the deck scene. It hosts the paged card grid, two tabs (owned cards only and
 * all cards), a row of alliance filter toggles plus an all-alliances toggle, and the dust count.
 * Initialize wires the child events and spawns the toggles once. Show then stores the tab and
 * alliance filter, syncs the toggles and tabs to them, and passes the cards to the grid. Tab
 * clicks, filter changes and card clicks are not handled here but are raised again as public
 * events, and Reload redraws using the stored tab, filter and page. Initialize must run before
 * Show, which uses the spawned all-alliances toggle and the cached animator handler.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Deck.UI.Common;
using Mana.GameComponent.Deck.UI.DeckEdit;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.CardList
{
    // NOTE: アニメーションなどを追加する場合はScreenAnimatorHandlerを使用する
    /// <summary>
    /// カードリストのコンテナ
    /// </summary>
    [RequireComponent(typeof(ScreenAnimatorHandler))]
    public class CardListContainer : GameBehaviour
    {
        #region 定数

        /// <summary>
        /// 全陣営表示トグルのデフォルトのテキストキー
        /// </summary>
        private static readonly string _ALL_TOGGLE_TEXT_KEY
            = "DECK_SCENE_CARD_LIST_NARROWING_BUTTON_RADIO_ALL_ALLIANCE";

        #endregion

        #region フィールド

        /// <summary>
        /// デッキカードコンテナのリスト
        /// </summary>
        [SerializeField]
        private CardListDeckCardContainerList _deckCardContainerList;

        /// <summary>
        /// 所持カードのみのタブ
        /// </summary>
        [SerializeField]
        private DeckTab _possessionOnlyTab;

        /// <summary>
        /// 全カードのタブ
        /// </summary>
        [SerializeField]
        private DeckTab _allCardTab;

        /// <summary>
        /// 陣営トグル配置親
        /// </summary>
        [SerializeField]
        private ToggleGroup _allianceToggleGroup;

        /// <summary>
        /// 陣営トグル生成元
        /// </summary>
        [SerializeField]
        private GameObject _allianceTogglePrefab;

        /// <summary>
        /// 全陣営トグル生成元
        /// </summary>
        [SerializeField]
        private GameObject _allianceAllTogglePrefab;

        /// <summary>
        /// 塵所持数テキスト
        /// </summary>
        [SerializeField]
        private Text _dustPossessionNumText;

        /// <summary>
        /// 可視化フラグ
        /// </summary>
        private bool _visible;

        /// <summary>
        /// キャンバスグループ
        /// </summary>
        private CanvasGroup _canvasGroup;

        /// <summary>
        /// スクリーン アニメーター ハンドラー
        /// </summary>
        private ScreenAnimatorHandler _screenAnimatorHandler;

        /// <summary>
        /// カード所持数クラス
        /// </summary>
        private UserCardPossession _userCardPossession;

        /// <summary>
        /// 現在のタブタイプ
        /// </summary>
        private TabType _currentTabType;

        /// <summary>
        /// 現在のフィルタとして使用されている陣営IDリスト
        /// </summary>
        private List<uint> _currentAllianceIdList;

        /// <summary>
        /// 陣営全表示トグル
        /// </summary>
        private AllianceAllToggle _allianceAllToggle;

        #endregion

        #region プロパティ

        /// <summary>
        /// 可視性
        /// </summary>
        public bool Visible
        {
            get { return _visible; }
            // Before Initialize caches the CanvasGroup, only the flag changes. After that, visible
            // means alpha 1 with raycasts blocked, and hidden means alpha 0 so clicks pass
            // through.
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

        /// <summary>
        /// 陣営トグルのリスト
        /// </summary>
        private readonly List<AllianceToggle> _allianceToggleList = new List<AllianceToggle>();

        #endregion

        #region イベント

        /// <summary>
        /// 陣営フィルタが変更された時
        /// </summary>
        public event Action<List<uint>> onAllianceFilterChanged = _ => { };

        /// <summary>
        /// タブが押された時
        /// </summary>
        public event Action<TabType> onTabClick = _ => { };

        /// <summary>
        /// デッキカードが押された時
        /// </summary>
        public event Action<CardInfo> onDeckCardClicked = _ => { };

        #endregion

        #region 汎用

        /// <summary> 初期化 </summary>
        /// <param name="allianceModelList"><para>陣営情報マスターデータのリスト</para></param>
        public void Initialize(List<AllianceModel> allianceModelList)
        {
            // カード一覧表示の初期化
            _deckCardContainerList.Initialize();
            // Card clicks from the grid are forwarded to this class's onDeckCardClicked event
            // through _OnDeckCardClicked.
            _deckCardContainerList.onDeckCardClicked += _OnDeckCardClicked;

            // タブ
            _possessionOnlyTab.onTabClick += () => _OnTabClick(TabType.PossessionOnly);
            // Each tab is bound to its own fixed TabType; _OnTabClick ignores a click on the tab
            // that is already current.
            _allCardTab.onTabClick += () => _OnTabClick(TabType.AllCard);

            // 陣営絞り込みトグル
            var allianceToggleParentTransform = _allianceToggleGroup.transform;
            // One filter toggle is made per alliance model, in list order. Each is kept in
            // _allianceToggleList so that _InitializeToggleIsOn can later find the one matching
            // the current filter.
            allianceModelList.ForEach(allianceModel =>
            {
                // 通常の陣営絞り込みトグル
                var allianceToggle = CommonUITools.SpawnPrefab<AllianceToggle>(_allianceTogglePrefab, allianceToggleParentTransform);
                allianceToggle.Initialize(_allianceToggleGroup, _OnAllianceFilterChanged);
                allianceToggle.UpdateView(allianceModel.ID);
                _allianceToggleList.Add(allianceToggle);
            });
            // 「全陣営」の時の絞り込みトグル
            _allianceAllToggle = CommonUITools.SpawnPrefab<AllianceAllToggle>(_allianceAllTogglePrefab, allianceToggleParentTransform);
            // The all-alliances toggle joins the same group and handler, so its ID list reaches
            // subscribers the same way a single alliance's list does.
            _allianceAllToggle.Initialize(_allianceToggleGroup, _OnAllianceFilterChanged);
            _allianceAllToggle.UpdateView(LocalizationManager.Instance.GetText(_ALL_TOGGLE_TEXT_KEY));

            // These components are cached last, so until Initialize finishes, Visible only stores
            // the flag.
            _screenAnimatorHandler = GetComponent<ScreenAnimatorHandler>();
            _canvasGroup = GetComponent<CanvasGroup>();
        }

        /// <summary>
        /// カードリストの表示を行います。
        /// </summary>
        public void Show(
            List<CardInfo> usableCardInfoList,
            UserCardPossession userCardPossession,
            int dustPossessionNum,
            bool isDisplayDustNum,
            TabType tabType = TabType.PossessionOnly,
            List<uint> allianceIdList = null,
            int pageIndex = 0,
            uint deckGuardianId = 0
            )
        {
            CachedGameObject.SetActive(true);
            // A null filter means no earlier choice. The all-alliances toggle's list is used
            // instead, so the stored filter is never null after Show.
            if (allianceIdList == null)
            {
                // デフォルトの陣営絞り込みフィルタは「全陣営」
                allianceIdList = _allianceAllToggle.GetAllianceIdList();
            }

            _currentTabType = tabType;
            _currentAllianceIdList = allianceIdList;

            // Toggles and tabs are reset from the stored state on every Show, which also restores
            // them after a Reload.
            _InitializeToggleIsOn();
            _InitializeTabIsOn();

            // 塵所持数
            _dustPossessionNumText.text = string.Format("{0:#,0}", dustPossessionNum);

            // The dust count above uses group separators, so 12345 becomes 12,345 and 0 stays 0.
            // The possession data is kept for the card-only Reload overload, which has no such
            // parameter.
            _userCardPossession = userCardPossession;
            // キャンバスグループをオブジェクトのアクティブ化後に有効化してちらつきを防ぐ
            _screenAnimatorHandler.PlayFadeInAnimation(null, () => Visible = true);
            // The page index is passed through to the grid so that Reload can bring the user back
            // to the page they were on.
            _deckCardContainerList.Show(usableCardInfoList, _userCardPossession, isDisplayDustNum, pageIndex, deckGuardianId);
        }

        /// <summary>
        /// カードリストの非表示を行います。
        /// </summary>
        public void Hide(Action callback = null)
        {
            // Visibility is switched off and the grid hidden only after the fade-out finishes; the
            // grid's Hide also clears its page data.
            _screenAnimatorHandler.PlayFadeOutAnimation(null, () =>
            {
                Visible = false;
                _deckCardContainerList.Hide();

                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// 表示を更新する。
        /// </summary>
        public void Reload(List<CardInfo> usableCardInfoList, UserCardPossession userCardPossession, int dustPossessionNum, bool isDisplayDustNum, uint deckGuardianId = 0)
        {
            // The current page is read before the grid is hidden, and then Show runs again with
            // the stored tab and filter, so a refresh keeps the page, tab and filter. Hiding first
            // also empties the grid's page maps, which Show would otherwise add to.
            int pageIndex = _deckCardContainerList.GetCurrentPageIndex();
            _deckCardContainerList.Hide();
            Show(usableCardInfoList, userCardPossession, dustPossessionNum, isDisplayDustNum, _currentTabType, _currentAllianceIdList, pageIndex, deckGuardianId);
        }

        /// <summary>
        /// 表示の更新（カード一覧のみ）
        /// </summary>
        /// <param name="usableCardInfoList">表示対象のカードリスト</param>
        /// <param name="isDisplayDustNum">塵数を表示するかどうか</param>
        /// <param name="deckGuardianId">デッキガーディアンのID</param>
        public void Reload(List<CardInfo> usableCardInfoList, bool isDisplayDustNum, uint deckGuardianId = 0)
        {
            // Unlike the full Reload, this overload returns to the first page and reuses the
            // possession data saved by the last Show, so Show must have run before it.
            _deckCardContainerList.Hide();
            _deckCardContainerList.Show(usableCardInfoList, _userCardPossession, isDisplayDustNum, 0, deckGuardianId);
        }
        #endregion

        #region privateメソッド

        /// <summary> タブの押下状態初期化 </summary>
        private void _InitializeTabIsOn()
        {
            // PossessionOnly turns the owned-only tab on and the all-cards tab off, and AllCard
            // does the reverse, so exactly one tab ends up on.
            var isPossessionTabOn = _currentTabType == TabType.PossessionOnly;
            _possessionOnlyTab.IsOn = isPossessionTabOn;
            _possessionOnlyTab.UpdateView();
            _allCardTab.IsOn = !isPossessionTabOn;
            _allCardTab.UpdateView();
        }

        /// <summary> トグルの押下状態初期化 </summary>
        private void _InitializeToggleIsOn()
        {
            // Every toggle is turned off first, so that at most one is on when this method ends.
            _allianceToggleList.ForEach(toggle => toggle.SetIsOnSilently(false));
            _allianceAllToggle.SetIsOnSilently(false);

            // The first alliance toggle whose ID list equals the current filter element by
            // element, in the same order, is chosen. If none matches, the all-alliances toggle is
            // turned on instead.
            var currentToggle = _allianceToggleList
                .FirstOrDefault(toggle => toggle.GetAllianceIdList().SequenceEqual(_currentAllianceIdList));
            if (currentToggle != null)
            {
                currentToggle.SetIsOnSilently(true);
            }
            else
            {
                _allianceAllToggle.SetIsOnSilently(true);
            }
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        ///  タブ押下時。
        /// </summary>
        /// <param name="tabType"><para> タブのタイプ </para></param>
        private void _OnTabClick(TabType tabType)
        {
            // 同じタブがクリックされたら何もしない
            if (_currentTabType == tabType)
            {
                return;
            }

            // Only a different tab is stored and raised. The tabs' on state is not changed here;
            // the next Show resyncs it from _currentTabType.
            _currentTabType = tabType;
            // onTabClick starts with an empty handler, so raising it without subscribers is
            // harmless; the same holds for the other two events.
            onTabClick(tabType);
        }

        /// <summary>
        /// 陣営絞り込み変更時。
        /// </summary>
        /// <param name="allianceIdList"><para> 陣営ID </para></param>
        private void _OnAllianceFilterChanged(List<uint> allianceIdList)
        {
            // The filter is stored before the event fires, so a Reload started by a subscriber
            // picks up the new filter.
            _currentAllianceIdList = allianceIdList;
            onAllianceFilterChanged(allianceIdList);
        }

        /// <summary>
        /// デッキカードの押下ハンドラです。
        /// </summary>
        /// <param name="cardInfo">カード</param>
        private void _OnDeckCardClicked(CardInfo cardInfo)
        {
            onDeckCardClicked(cardInfo);
        }
        #endregion

        #region 列挙型

        /// <summary>
        /// カードリスト操作タブのタイプを定義する列挙型
        /// </summary>
        public enum TabType
        {
            PossessionOnly,
            AllCard
        }
        #endregion
    }
}
