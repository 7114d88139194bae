/*
 * Drives the present box screen: it keeps cached lists of not-yet-received and received inventory
 * entries, shows them page by page in the list view, and grants chosen entries to the player. A
 * fetch walks the paged inventory API into one list, drops entries past their limit date, and
 * fills the static caches that the view methods read. Receiving splits the chosen entries by item
 * name and runs one grant per kind in a fixed sequential chain. It then moves the granted entries
 * from the not-received cache to the received cache. ShowJustReceivedItem then redraws the page,
 * updates the badge and the observer, and shows a result or time-out modal. Initialize must run
 * before any other call, because it wires the list events and takes the repositories and services
 * from the root controller.
 */
using Mana.Framework.Exception;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.MainMenu.UI;
using Mana.Library;
using Mana.Model.AnalysisLog;
using static Mana.Model.Config;
using Mana.Model.PlayerData;
using Mana.Model.Reward;
using Mana.Repository.PlayerData;
using Mana.Service;
using Mana.Service.Deck;
using MIDEFEN.Domain.TransactionObject.SakashoEntryContainers;
using TeldaRel.Transaction;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Mana.Framework.UI;
using System.Diagnostics;
using Mana.Model.Profile;
using Inventory = MIDEFEN.Domain.TransactionObject.Response.Inventory;

namespace Mana.GameComponent.MainMenu.Controller
{
    public class PresentBoxController : GameBehaviour
    {
        /// <summary>
        /// Cache lifetime in seconds, compared against Time.realtimeSinceStartup in
        /// _ShouldUseUnReceivedInventoryCache.
        /// </summary>
        private const float _RELOAD_THRESHOLD_TIME = 30 * 60;
        /// <summary>
        /// Page size for both the list view paging and each inventory API request, so one fetched
        /// page and one displayed page hold the same number of entries.
        /// </summary>
        private static readonly int _ITEMS_PER_PAGE = 20;

        [SerializeField]
        private GetPresentModalWindow _getPresentModalWindow;

        [SerializeField]
        private PresentBoxModalWindow _presentBoxModalWindow;

        [SerializeField]
        private PresentBoxListView _presentBoxListView;

        [SerializeField]
        private PresentBoxButton _presentBoxButton;

        [SerializeField]
        private PresentBoxTab _showNotReceivedTab;

        [SerializeField]
        private PresentBoxTab _showReceivedTab;

        [SerializeField]
        private ModalWindowManager _modalWindowManager;

        private MainMenuSceneController _rootController;
        private UserCardPossessionRepository _userCardPossessionRepository;
        private UserItemRepository _userItemRepository;
        private CardPossessionService _cardPossessionService;
        private UserProfileService _userProfileService;

        /// <summary>
        /// Both caches are static, so every instance of this controller shares them. In this class
        /// they are emptied only by ResetFetchedResultCache; otherwise entries are added or removed
        /// one by one.
        /// </summary>
        private static List<Inventory> _notReceivedInventoryList = new List<Inventory>();
        private static List<Inventory> _receivedInventoryList = new List<Inventory>();

        /// <summary>
        /// Chooses which list OnGoToPage redraws. The two show methods set it after they render,
        /// and its default value is ShowingNotReceiced because that is the first enum member.
        /// </summary>
        private State _currentState;
        /// <summary>
        /// Set while a receive request is running so that repeated taps are ignored. It is cleared
        /// when the receive observable emits.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// JST time of the last not-received fetch, and the reference point for the expiry filter.
        /// DateTime.MinValue means there has been no fetch since the last reset, which
        /// _OnAllInventoryFetched checks for.
        /// </summary>
        private static DateTime _unReceivedInventoryFetchedJSTTime = DateTime.MinValue;
        /// <summary>
        /// Time.realtimeSinceStartup when a not-received fetch finished. It is zero after a reset.
        /// </summary>
        private static float _fetchedLastTime = 0;

        private enum State
        {
            ShowingNotReceiced,
            ShowingReceiced,
        }

        /// <summary>
        /// Holds the current receive subscription. Each pick-up handler clears it first, which
        /// disposes any earlier subscription.
        /// </summary>
        private CompositeDisposable _subscription = new CompositeDisposable();

        /// <summary>
        /// Wires the list view and tab events to this controller and puts the not-received tab in
        /// the selected state, matching the default of _currentState.
        /// </summary>
        public void Initialize(MainMenuSceneController mainMenuSceneController, ModalWindowManager modalWindowManager)
        {
            _rootController = mainMenuSceneController;
            _modalWindowManager = modalWindowManager;

            _presentBoxListView.Initialize(_ITEMS_PER_PAGE);
            _presentBoxListView.onTouchPickUpAllItemButton += OnTouchPickUpAllItemButton;
            _presentBoxListView.onTouchPickUpItemButton += OnTouchPickUpItemButton;
            _presentBoxListView.onGoToPage += OnGoToPage;

            _showNotReceivedTab.onTabClick += ShowNotReceivedItem;
            _showReceivedTab.onTabClick += ShowReceivedItem;

            _showNotReceivedTab.IsOn = true;
            _showNotReceivedTab.UpdateView();

            _showReceivedTab.IsOn = false;
            _showReceivedTab.UpdateView();

            // The receive and log methods use these fields, so they stay null until this method
            // has run.
            this._userCardPossessionRepository = _rootController.ServiceManager.UserCardPossessionRepository;
            this._userItemRepository = _rootController.ServiceManager.UserItemRepository;
            this._cardPossessionService = _rootController.ServiceManager.CardPossessionService;
            this._userProfileService = _rootController.ServiceManager.UserProfileService;
        }

        /// <summary>
        /// Goes through the tab's own click path, so the tab handler registered in Initialize does
        /// the drawing.
        /// </summary>
        public void OnOpenPresentBox()
        {
            _showNotReceivedTab.OnTabClick();
        }

        /// <summary>
        /// Draws a page from the cached not-received list only and never fetches, so
        /// FetchUnReceivedPresent must already have filled the cache. The receive-all button is
        /// enabled only when the cache has entries.
        /// </summary>
        public void ShowNotReceivedItem(int page)
        {
            var showUnReceiveItem = true;
            _presentBoxListView.ShowItems(_notReceivedInventoryList, showUnReceiveItem, page);
            _presentBoxListView.CalcAndUpdateLastPage(_notReceivedInventoryList);

            _currentState = State.ShowingNotReceiced;

            _presentBoxListView.SetReceiveAllItemButton(_notReceivedInventoryList.Count > 0);
        }

        public void ShowNotReceivedItem()
        {
            ShowNotReceivedItem(1);
        }

        /// <summary>
        /// Unlike the not-received view, this may fetch first. The callback runs at once when the
        /// received cache has entries; otherwise it runs after a full fetch. Example: of 25
        /// received entries, 5 named CardMaster are filtered out, and the remaining 20 fit one page
        /// of 20.
        /// </summary>
        public void ShowReceivedItem(int page)
        {
            FetchAllPresentAndExecuteCallback(() =>
            {
                // カードマスター付与とゲーム内通貨付与は受領済み一覧に表示しない
                var showItemList = _receivedInventoryList
                    .Where(inventory => inventory.ItemName != "CardMaster" && inventory.ItemName != "ArenaEntryFee")
                    .ToList();

                _presentBoxListView.ShowItems(showItemList, false, page);
                _presentBoxListView.CalcAndUpdateLastPage(showItemList);

                _currentState = State.ShowingReceiced;
            });
        }

        public void ShowReceivedItem()
        {
            ShowReceivedItem(1);
        }

        /// <summary>
        /// Called with the list that the receive chain emitted. By then the caches have already
        /// been updated, so the badge and page count below reflect the new state.
        /// </summary>
        public void ShowJustReceivedItem(List<Inventory> receivedItemList)
        {
            _presentBoxButton.SetBadgeCount(_notReceivedInventoryList);

            // 現在のページからアイテム個数変更の結果ページ数を再計算する。（受け取りを行う前のページ数と比べて変化があるかどうか？）
            var beforeCurrentPage = _presentBoxListView.CurrentPage;
            // Example: with 45 entries over 3 pages, standing on page 3 and receiving its 5
            // entries leaves 40. The last page becomes 2, and the branch below moves to page 2.
            // Standing on page 1, the same page is redrawn with the entries that shifted in.
            var beforeLastPage = _presentBoxListView.LastPage;

            _presentBoxListView.CalcAndUpdateLastPage(_notReceivedInventoryList);
            var afterLastPage = _presentBoxListView.LastPage;

            // NOTE: 受け取り終了後に一度アイテムリストを再取得したいが、現在の制御管理上の関係で困難
            // 結果、言葉省略は許容して現在の画面上の表示のみを調整する対応を行う
            // 以下の制御で部分的に発生するズレが許容できなくなった場合は可変リストかする再処理を入れる
            if (_notReceivedInventoryList.Count == 0)
            {
                _presentBoxListView.SetReceiveAllItemButton(false);
            }

            if (beforeCurrentPage == beforeLastPage)
            {
                // last page だった場合の例外処理
                OnGoToPage(afterLastPage);
            }
            else
            {
                // そのページを再取得する
                OnGoToPage(beforeCurrentPage);
            }

            // Sends the refreshed profile and power gem record to the observer. AddObserver must
            // have been called before a receive reaches this point.
            _NotifyDataChanged();

            // An empty list means every chosen entry had passed its limit date and was dropped in
            // ReceiveAllItem. In that case a time-out message is shown instead of the result
            // modal.
            if (receivedItemList.Count == 0)
            {
                var modal = _modalWindowManager.Get<CommonModalWindow>();
                modal.Initialize();
                modal.Show(
                    LocalizationManager.Instance.GetText("MAIN_MENU_PRESENT_BOX_RECEIVE_TIME_OUT_TITLE"),
                    LocalizationManager.Instance.GetText("MAIN_MENU_PRESENT_BOX_RECEIVE_TIME_OUT_TEXT"),
                    CommonModalWindow.ModalType.Alert,
                    CommonModalWindow.BodyTextAreaSize.Small,
                    () => modal.Hide()
                );
                return;
            }
            else
            {
                foreach (var receivedItem in receivedItemList)
                {
                    // After the redraw, any cell still bound to a received entry ID is hidden.
                    var cell = _presentBoxListView.ItemCellList.FirstOrDefault(item => item.Inventory.ID == receivedItem.ID);

                    if (cell != null)
                    {
                        // リスト表示上で受領済み情報を受領不可として更新
                        cell.CachedGameObject.SetActive(false);
                    }
                }
            }

            // The result modal shows the number of entries actually granted, which excludes
            // expired ones.
            _getPresentModalWindow.SetParam(receivedItemList.Count);
            _getPresentModalWindow.Show();
        }

        /// <summary>
        /// Redraws the given page of whichever list is active. In the received state this goes
        /// through ShowReceivedItem, so it can start a fetch.
        /// </summary>
        public void OnGoToPage(int page)
        {
            if (_currentState == State.ShowingNotReceiced)
            {
                ShowNotReceivedItem(page);
            }
            else
            {
                ShowReceivedItem(page);
            }
        }

        /// <summary>
        /// Receives the single entry of the tapped cell through the same chain as receive-all.
        /// </summary>
        public void OnTouchPickUpItemButton(PresentBoxListCellView presentBoxListCellView)
        {
            if (_isProcessing)
            {
                return;
            }

            // When the setting is off, nothing is received. _ShowAlert is marked Conditional
            // DEBUG, so in other builds the call is removed and the tap does nothing.
            if (!TransactionSetting.UseSakasho)
            {
                _ShowAlert();
                return;
            }

            _isProcessing = true;

            // ThrottleFirst passes the first emission and drops any others that arrive within one
            // second of it. The subscriber clears the processing flag and redraws.
            _subscription.Clear();
            ReceiveAllItem(new List<Inventory> {presentBoxListCellView.Inventory})
                .ThrottleFirst(TimeSpan.FromSeconds(1))
                .Subscribe(a =>
                {
                    _isProcessing = false;

                    ShowJustReceivedItem(a);
                }).AddTo(_subscription);
        }

        /// <summary>
        /// Receives only the entries on the current page, not the whole cache; see the
        /// parameterless ReceiveAllItem.
        /// </summary>
        public void OnTouchPickUpAllItemButton()
        {
            if (_isProcessing)
            {
                return;
            }

            if (!TransactionSetting.UseSakasho)
            {
                _ShowAlert();
                return;
            }

            _isProcessing = true;

            _subscription.Clear();
            ReceiveAllItem()
                .ThrottleFirst(TimeSpan.FromSeconds(1))
                .Subscribe(a =>
                {
                    _isProcessing = false;

                    ShowJustReceivedItem(a);
                }).AddTo(_subscription);
        }

        /// <summary>
        /// Calls to this method are compiled out unless the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void _ShowAlert()
        {
            var modal = _modalWindowManager.Get<CommonModalWindow>();
            modal.Initialize();
            modal.Show(
                "UseSakasho is off",
                "Inventoryの機能はUseSakasho onの時だけ使える機能です",
                CommonModalWindow.ModalType.Alert,
                CommonModalWindow.BodyTextAreaSize.Small,
                () => modal.Hide()
            );
        }

        /// <summary>
        /// Returns a cold observable, so nothing is fetched until a caller subscribes. The cache is
        /// reused only when it is non-empty and younger than 1800 seconds; a cache hit re-emits the
        /// list and refreshes the badge. An empty cache always leads to a new fetch, even right
        /// after a fetch that found nothing.
        /// </summary>
        public IObservable<List<Inventory>> FetchUnReceivedPresent()
        {
            if (_ShouldUseUnReceivedInventoryCache())
            {
                return Observable.ReturnUnit().Select(_ => _notReceivedInventoryList).Do((_) => _presentBoxButton.SetBadgeCount(_notReceivedInventoryList));
            }

            // Clears both caches, so the next ShowReceivedItem fetches the received entries again
            // as well.
            ResetFetchedResultCache();

            // NOTE: アプリ起動時などの未受取アイテム取得時は受領済みアイテムは取得しない
            var isOnlyUnReceived = true;

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => _GetInventoryRecursiveObservable(1, null, isOnlyUnReceived))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((a) => _OnUnReceivedInventoryFetched(a)).Do(_ => _fetchedLastTime = Time.realtimeSinceStartup);
        }

        /// <summary>
        /// Subscribes on its own and runs the callback once the received cache is ready. The
        /// not-received cache is not changed on this path.
        /// </summary>
        public void FetchAllPresentAndExecuteCallback(Action callback)
        {
            // This branch is taken whenever the received cache has any entry, so the fetch below
            // only ever appends to an empty list.
            if (_ShouldUseReceivedInventoryCache())
            {
                callback.Run();
                return;
            }
            // NOTE: 以下のタイミングは受領済みアイテムも取得したいため false を利用する
            // - プレゼントボックスを開いた
            // - プレゼントボックスの「受領済み」をクリックした
            var isOnlyUnReceived = false;

            Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => _GetInventoryRecursiveObservable(1, null, isOnlyUnReceived))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((a) => _OnAllInventoryFetched(a)).Subscribe(_ =>
                {
                    callback.Run();
                });
        }

        /// <summary>
        /// Static, so it can be called without an instance. After it runs, the next
        /// FetchUnReceivedPresent and the next ShowReceivedItem both go to the server.
        /// </summary>
        public static void ResetFetchedResultCache()
        {
            _notReceivedInventoryList.Clear();
            _receivedInventoryList.Clear();
            _unReceivedInventoryFetchedJSTTime = DateTime.MinValue;
            _fetchedLastTime = 0;
        }

        /// <summary>
        /// Takes the entries on the current page of the not-received cache, so receive-all works
        /// per page. With 45 entries, page 3 yields 5.
        /// </summary>
        public IObservable<List<Inventory>> ReceiveAllItem()
        {
            var itemList = _presentBoxListView.GetItemListInPage(_notReceivedInventoryList, _presentBoxListView.CurrentPage);
            return ReceiveAllItem(itemList);
        }

        /// <summary>
        /// Sorts the entries into one bucket per item name and returns a chain that grants each
        /// bucket in turn. The returned observable emits only the entries that were not expired.
        /// </summary>
        public IObservable<List<Inventory>> ReceiveAllItem(List<Inventory> itemList)
        {
            var gemItems = new List<Inventory>();
            var dustItems = new List<Inventory>();
            var coinItems = new List<Inventory>();
            var arenaChipItems = new List<Inventory>();
            var cardItems = new List<Inventory>();
            var gachaTicketItems = new List<Inventory>();
            var titleItems = new List<Inventory>();
            var canReceivedItemList = new List<Inventory>();

            // 最新時刻で動作する
            var currentTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

            for (var i = 0; i < itemList.Count; i++)
            {
                var item = itemList[i];

                // 受領期限が切れていたら受領できない
                var limitDate = _GetLimitDate(item);

                // Expired entries are removed from the cache as soon as this method is called, not
                // when the chain is subscribed. They are also left out of the emitted result.
                if (currentTime >= limitDate)
                {
                    _notReceivedInventoryList.Remove(item);
                    continue;
                }

                canReceivedItemList.Add(item);

                switch (item.ItemName)
                {
                    case "COMMON_ITEM_DUST":
                        dustItems.Add(item);
                        break;
                    case "COMMON_ITEM_GEM":
                        gemItems.Add(item);
                        break;
                    case "COMMON_ITEM_COIN":
                        coinItems.Add(item);
                        break;
                    case "COMMON_ITEM_ARENA_CHIP":
                        arenaChipItems.Add(item);
                        break;
                    case "CardMaster":
                        cardItems.Add(item);
                        break;
                    case "GachaHallMaster":
                        gachaTicketItems.Add(item);
                        break;
                    case "TitleMaster":
                        titleItems.Add(item);
                        break;
                    default:
                        MANA_ASSERT.Fail(ErrorCode.INVALID_PARAMETERS, "想定外のitemNameです : " + item.ItemName);
                        break;
                }
            }

            // Each grant is chained with SelectMany, so it starts only after the previous one
            // emits. The order is dust, coin, arena chip, power gem, card, gacha ticket, then
            // title. An empty bucket emits at once without a request.
            return Observable.ReturnUnit()
                .SelectMany(_ => _ReceiveDust(dustItems.ToArray()))
                .SelectMany(_ => _ReceiveCoin(coinItems.ToArray()))
                .SelectMany(_ => _ReceiveArenaChip(arenaChipItems.ToArray()))
                .SelectMany(_ => _ReceivePowerGem(gemItems.ToArray()))
                .SelectMany(_ => _ReceiveCard(cardItems.ToArray()))
                .SelectMany(_ => _ReceiveGachaTicket(gachaTicketItems.ToArray()))
                .SelectMany(_ => _ReceiveTitle(titleItems.ToArray()))
                .Do((_) =>
                {
                    // Runs only after every grant in the chain has emitted. Each entry is then
                    // taken out of the not-received cache.
                    canReceivedItemList.ForEach(item =>
                    {
                        _notReceivedInventoryList.Remove(item);

                        // NOTE: 未受取アイテムリスト取得せずに触った受領済みで一括受領を行った場合は一度取得のために空のリストとする
                        if (_receivedInventoryList != null && _receivedInventoryList.Count != 0)
                        {
                            _receivedInventoryList.Add(item);
                        }
                    });
                }).Select(_ => canReceivedItemList);
        }

        /// <summary>
        /// Single-entry wrapper around ReceiveAllItem that projects the emitted list to its first
        /// element.
        /// </summary>
        public IObservable<Inventory> ReceiveItem(Inventory item)
        {
            return ReceiveAllItem(new List<Inventory> { item }).Select(a => a.First());
        }

        /// <summary>
        /// Single-entry overload. A null entry emits Unit without any request.
        /// </summary>
        private IObservable<Unit> _ReceiveGachaTicket(Inventory item)
        {
            if (item == null)
            {
                return Observable.Return(Unit.Default);
            }

            return _ReceiveGachaTicket(new[] { item });
        }

        /// <summary>
        /// Builds one transaction for all tickets. For each ticket it records the count before and
        /// after for the log and adds a grant; it then registers every entry ID and commits.
        /// Example: with 2 tickets owned and an ItemCount of 3, the log tuple is (id, 2, 5).
        /// </summary>
        private IObservable<Unit> _ReceiveGachaTicket(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();
            var gachaTicketLogList = new List<Tuple<uint, int, int, Inventory>>();

            for (var i = 0; i < items.Length; i++)
            {
                var item = items[i];

                // For this item kind, ItemValue holds the ticket master ID that the repository and
                // the grant use.
                var gachaTicketModel = (uint)item.ItemValue;

                // No record for the ID means the player owns none, so the count before is taken as
                // zero.
                var userItemModel = _userItemRepository.CreateByItemId(gachaTicketModel);
                var beforeNum = 0;
                if (userItemModel != null)
                {
                    beforeNum = userItemModel.Num;
                }
                var afterNum = beforeNum + item.ItemCount;

                gachaTicketLogList.Add(new Tuple<uint, int, int, Inventory>(gachaTicketModel, beforeNum, afterNum, item));

                _userProfileService.GiveGachaTicket(gachaTicketModel, item.ItemCount, tx);
            }

            // Puts the entry IDs on the same transaction as the grants, so they are committed
            // together.
            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetGachaTicketItemLog(gachaTicketLogList))
                .AsUnitObservable();
        }

        private IObservable<Unit> _ReceiveCard(Inventory item)
        {
            if (item == null)
            {
                return Observable.Return(Unit.Default);
            }

            return _ReceiveCard(new[] { item });
        }

        /// <summary>
        /// Same pattern as the tickets. ItemValue is the card master ID, the count before comes
        /// from the possession repository (zero when there is no record), and one commit covers all
        /// the cards.
        /// </summary>
        private IObservable<Unit> _ReceiveCard(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();
            var cardLogList = new List<Tuple<uint, int, int, Inventory>>();

            for (var i = 0; i < items.Length; i++)
            {
                var item = items[i];

                var cardMasterId = (uint)item.ItemValue;
                var num = item.ItemCount;

                var userCardPossessionModel = _userCardPossessionRepository.CreateByCardId(cardMasterId);
                var beforeNum = 0;
                if (userCardPossessionModel != null)
                {
                    beforeNum = userCardPossessionModel.Num;
                }
                var afterNum = beforeNum + item.ItemCount;

                cardLogList.Add(new Tuple<uint, int, int, Inventory>(cardMasterId, beforeNum, afterNum, item));

                _cardPossessionService.GiveCard(cardMasterId, num, tx);
            }

            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetCardItemLog(cardLogList))
                .AsUnitObservable();
        }

        private IObservable<Unit> _ReceivePowerGem(Inventory item)
        {
            if (item == null)
            {
                return Observable.Return(Unit.Default);
            }

            return _ReceivePowerGem(new[] { item });
        }

        /// <summary>
        /// Gems use a separate process that takes the entry IDs, with no local transaction. The
        /// balance before is read once from a new repository instance and used as the starting
        /// point of the log's running total.
        /// </summary>
        private IObservable<Unit> _ReceivePowerGem(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var beforeGemNum = new UserVirtualCurrencyRepository().Get((uint)WellKnownVirtualCurrencyID.PowerGem).Balance;

            var process = new SakashoReceiveVirtualCurrencyFromInventoryProcess();

            return Observable.Return(Unit.Default)
                .UsingConnectingOverlayWith(_ => process.StartProcess(items.Select(i => i.ID).ToArray()))
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetGemItemLog(items, beforeGemNum))
                .AsUnitObservable();
        }

        private IObservable<Unit> _ReceiveCoin(Inventory item)
        {
            if (item == null)
            {
                return Observable.Return(Unit.Default);
            }

            return _ReceiveCoin(new[] { item });
        }

        /// <summary>
        /// Reads the coin count once, adds a grant for each entry's count to one transaction,
        /// registers the entry IDs and commits. Example: 100 coins and entries of 20 and 30 make
        /// the log record 120 and then 150.
        /// </summary>
        private IObservable<Unit> _ReceiveCoin(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var beforeCoinNum = new UserProfileRepository().CreateSingleOrDefault().CoinNum;

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();

            items.ToList().ForEach((item) =>
            {
                _rootController.ServiceManager.UserProfileService.GiveCoin(item.ItemCount, tx);
            });

            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetCoinItemLog(items, beforeCoinNum))
                .AsUnitObservable();
        }

        private IObservable<Unit> _ReceiveDust(Inventory item)
        {
            if (item == null)
            {
                return Observable.Return(Unit.Default);
            }

            return _ReceiveDust(new[] { item });
        }

        /// <summary>
        /// Same pattern as coins, using the dust count from the profile and a dust grant for each
        /// entry.
        /// </summary>
        private IObservable<Unit> _ReceiveDust(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var beforeDustNum = new UserProfileRepository().CreateSingleOrDefault().DustNum;

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();

            items.ToList().ForEach((item) =>
            {
                _rootController.ServiceManager.UserProfileService.GiveDust(item.ItemCount, tx);
            });

            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetDustItemLog(items, beforeDustNum))
                .AsUnitObservable();
        }

        /// <summary>
        /// Same pattern as coins, using the arena chip count from the profile and an arena chip
        /// grant for each entry.
        /// </summary>
        private IObservable<Unit> _ReceiveArenaChip(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var beforeArenaChipNum = new UserProfileRepository().CreateSingleOrDefault().ArenaChipNum;

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();

            items.ToList().ForEach((item) =>
            {
                _rootController.ServiceManager.UserProfileService.GiveArenaChip(item.ItemCount, tx);
            });

            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetArenaChipItemLog(items, beforeArenaChipNum))
                .AsUnitObservable();
        }

        /// <summary>
        /// Title IDs are taken from ItemValue. Example: entries with values 5, 5 and 7, when 7 is
        /// already owned, grant only title 5. When every title is already owned, the update call is
        /// used with the first entry's title instead.
        /// </summary>
        private IObservable<Unit> _ReceiveTitle(Inventory[] items)
        {
            if (items.Length == 0)
            {
                return Observable.Return(Unit.Default);
            }

            var tx = new MIDEFEN.Repository.StorableInventoryTransaction();

            //重複を排除し、取得できるTitleIdの抽出
            var titleIdList = items
                .Select((item) => item.ItemValue)
                .Distinct()
                .Where((titleId) => !_rootController.ServiceManager.UserProfileService.HasByTitleId((uint)titleId))
                .ToList();

            // 既存の称号を使うか、称号の数だけ称号付与
            if (titleIdList.Count == 0)
            {
                var firstItem = items.Select(Item => Item.ItemValue).First();
                _rootController.ServiceManager.UserProfileService.UpdateTitleByTitleId((uint)firstItem, tx);
            }
            else
            {
                titleIdList.ForEach((titleId) => _rootController.ServiceManager.UserProfileService.GiveTitleByTitleId((uint)titleId, tx));
            }

            tx.Register(items.Select(item => item.ID).ToArray());

            return Observable.ReturnUnit()
                .UsingConnectingOverlayWith(_ => tx.Commit())
                .RethrowIfSakashoException()
                .ShowDialogIfGameException(ExceptionDialogType.Retry)
                .Do((_) => _EnqueueGetTitleItemLog(items))
                .AsUnitObservable();
        }

        /// <summary>
        /// Fetches pages recursively into one shared list, feeding each response's NextId back in
        /// as the next page.
        /// </summary>
        private IObservable<List<Inventory>> _GetInventoryRecursiveObservable(int page, List<Inventory> list = null, bool isOnlyUnreceived = true)
        {
            var workList = list ?? new List<Inventory>();

            // A page below 1 ends the recursion, so a NextId below 1 returns the accumulated list.
            if (page < 1)
            {
                return Observable.Return(workList);
            }

            // Requests one page of the listed inventory types. isOnlyUnreceived chooses between
            // not-received entries and all entries.
            return new SakashoGetInventoriesProcess().StartProcess(
                    page,
                    _ITEMS_PER_PAGE,
                    new[]
                    {
                    SakashoGetInventoriesProcess.InventoryType.Purchased,
                    SakashoGetInventoriesProcess.InventoryType.GivenAsLoginBonus,
                    SakashoGetInventoriesProcess.InventoryType.GivenAsCBTIncentive,
                    SakashoGetInventoriesProcess.InventoryType.PurchasedVC,
                    SakashoGetInventoriesProcess.InventoryType.GivenByGMTool,
                    },
                    isOnlyUnreceived)
                .Do((result) => workList.AddRange(result.EntryList))
                .SelectMany(((result) => _GetInventoryRecursiveObservable(result.NextId, workList, isOnlyUnreceived)));
        }

        /// <summary>
        /// Stamps the fetch time, appends only the entries whose limit date is later than that
        /// time, then refreshes the badge. It relies on FetchUnReceivedPresent having reset the
        /// cache just before.
        /// </summary>
        private void _OnUnReceivedInventoryFetched(List<Inventory> unReceivedInventoryList)
        {
            _unReceivedInventoryFetchedJSTTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();

            // 受領期限切れの場合は取得処理しないように対応
            unReceivedInventoryList.ForEach((inventory) =>
            {
                var limitDate = _GetLimitDate(inventory);

                if (_unReceivedInventoryFetchedJSTTime < limitDate)
                {
                    _notReceivedInventoryList.Add(inventory);
                }
            });
            _presentBoxButton.SetBadgeCount(_notReceivedInventoryList);
        }

        private void _OnAllInventoryFetched(List<Inventory> allInventoryList)
        {
            // Keeps the not-received fetch time when there is one, so both caches are filtered
            // against the same moment.
            if (_unReceivedInventoryFetchedJSTTime == DateTime.MinValue)
            {
                _unReceivedInventoryFetchedJSTTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
            }

            // 受領期限切れの場合は取得処理しないように対応
            allInventoryList.ForEach((inventory) =>
            {
                var limitDate = _GetLimitDate(inventory);

                if (_unReceivedInventoryFetchedJSTTime < limitDate)
                {
                    // NOTE: 未受取でも受取済みでもない状態のインカムアイテムが存在したため未受取日時が異常の場合に取得を制限する
                    if (inventory.ReceivedAt.Value.ToDateTime() >= inventory.CreatedAt.ToDateTime())
                    {
                        _receivedInventoryList.Add(inventory);
                    }
                }
            });
        }

        /// <summary>
        /// Holds a single observer; a second call replaces the first.
        /// </summary>
        public void AddObserver(IPresentBoxObserver observer)
        {
            _presentBoxObserver = observer;
        }

        private IPresentBoxObserver _presentBoxObserver;

        public interface IPresentBoxObserver
        {
            void UpdateData(UserProfile userProfile, UserVirtualCurrencyModel userVirtualCurrencyModel);
        }

        /// <summary>
        /// After a receive, reads the current profile and the power gem currency record and passes
        /// both to the observer.
        /// </summary>
        private void _NotifyDataChanged()
        {
            var userProfile = _rootController.ServiceManager.UserProfileService.CreateCurrentUserProfile();
            var dustInfo =
                _rootController.ServiceManager.UserVirtualCurrencyRepository.Get((uint)WellKnownVirtualCurrencyID.PowerGem);

            _presentBoxObserver.UpdateData(userProfile, dustInfo);
        }

        /// <summary>
        /// The running total starts at the balance before the grant and adds each entry's count, so
        /// each log line records the total after that entry.
        /// </summary>
        private void _EnqueueGetCoinItemLog(Inventory[] items, int beforeCoinNum)
        {
            int beforeTotalCoinNum = beforeCoinNum;

            for (var i = 0; i < items.Length; i++)
            {
                beforeTotalCoinNum += items[i].ItemCount;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateCoinReward(items[i].ItemCount, RewardRouteType.PresentBox), (uint)items[i].ID, beforeTotalCoinNum));
            }
        }

        /// <summary>
        /// Same running total as the coin log, starting from the dust count read before the grant.
        /// </summary>
        private void _EnqueueGetDustItemLog(Inventory[] items, int beforeDustNum)
        {
            int beforeTotalDustNum = beforeDustNum;

            for (var i = 0; i < items.Length; i++)
            {
                beforeTotalDustNum += items[i].ItemCount;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateDustReward(items[i].ItemCount, RewardRouteType.PresentBox), (uint)items[i].ID, beforeTotalDustNum));
            }
        }

        /// <summary>
        /// Same running total as the coin log, starting from the arena chip count read before the
        /// grant.
        /// </summary>
        private void _EnqueueGetArenaChipItemLog(Inventory[] items, int beforeArenaChipNum)
        {
            int beforeTotalArenaChipNum = beforeArenaChipNum;

            for (var i = 0; i < items.Length; i++)
            {
                beforeTotalArenaChipNum += items[i].ItemCount;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateArenaChipReward(items[i].ItemCount, RewardRouteType.PresentBox), (uint)items[i].ID, beforeTotalArenaChipNum));
            }
        }

        /// <summary>
        /// Same running total as the coin log, starting from the gem balance read before the
        /// process ran.
        /// </summary>
        private void _EnqueueGetGemItemLog(Inventory[] items, int beforeGemNum)
        {
            int beforeTotalGemNum = beforeGemNum;

            for (var i = 0; i < items.Length; i++)
            {
                beforeTotalGemNum += items[i].ItemCount;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateGemReward((uint)items[i].ID, items[i].ItemCount, RewardRouteType.PresentBox, true), (uint)items[i].ID, beforeTotalGemNum));
            }
        }

        /// <summary>
        /// The amount received is recovered as after minus before from the stored tuple, and the
        /// log records the count after.
        /// </summary>
        private void _EnqueueGetGachaTicketItemLog(List<Tuple<uint, int, int, Inventory>> gachaTicketLogList)
        {
            for (var i = 0; i < gachaTicketLogList.Count; i++)
            {
                var gachaTicketModel = gachaTicketLogList[i].Item1;
                var beforeNum = gachaTicketLogList[i].Item2;
                var afterNum = gachaTicketLogList[i].Item3;
                var num = afterNum - beforeNum;
                var item = gachaTicketLogList[i].Item4;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateTicketReward(gachaTicketModel, RewardRouteType.PresentBox, num), (uint)item.ID, afterNum));
            }
        }

        /// <summary>
        /// Same layout as the ticket log: the added amount is after minus before, and the count
        /// after is recorded with the entry ID.
        /// </summary>
        private void _EnqueueGetCardItemLog(List<Tuple<uint, int, int, Inventory>> cardLogList)
        {
            for (var i = 0; i < cardLogList.Count; i++)
            {
                var cardMasterId = cardLogList[i].Item1;
                var beforeNum = cardLogList[i].Item2;
                var afterNum = cardLogList[i].Item3;
                var addedNum = afterNum - beforeNum;
                var item = cardLogList[i].Item4;

                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateCardReward(cardMasterId, RewardRouteType.PresentBox, addedNum), (uint)item.ID, afterNum));
            }
        }

        /// <summary>
        /// Each title entry is logged with the title ID from ItemValue and a fixed count of 1.
        /// </summary>
        private void _EnqueueGetTitleItemLog(Inventory[] items)
        {
            for (var i = 0; i < items.Length; i++)
            {
                var titleId = (uint)items[i].ItemValue;
                AnalysisLogManager.Enqueue(AnalysisLog_GET_ITEM.Create(RewardModel.CreateTitleReward(titleId, RewardRouteType.PresentBox), (uint)items[i].ID, 1));
            }
        }

        /// <summary>
        /// Example: fetched at 100 s and checked at 1500 s gives 1400 s, under 1800, so the cache
        /// is reused. At 2000 s the difference is 1900, so a new fetch runs.
        /// </summary>
        private bool _ShouldUseUnReceivedInventoryCache()
        {
            if (_notReceivedInventoryList == null || _notReceivedInventoryList.Count == 0)
            {
                return false;
            }

            var diff = Time.realtimeSinceStartup - _fetchedLastTime;
            return diff < _RELOAD_THRESHOLD_TIME; // 1800秒 = 30分
        }

        /// <summary>
        /// Any non-empty received list counts as current, with no time limit. It stops being reused
        /// only after ResetFetchedResultCache.
        /// </summary>
        private bool _ShouldUseReceivedInventoryCache()
        {
            // 受領済みは取得済み状態を見に行くので明確な理由がない限りキャッシュを使わない方針で良い
            if (_receivedInventoryList == null || _receivedInventoryList.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Converts both the creation and close times from UTC to JST. If the close time is at or
        /// beyond creation plus CLOSED_AT_LIMIT_DAYS days, the limit becomes creation plus
        /// FORCE_CLOSED_AT_DATE days; otherwise the close time itself is the limit. ReceiveAllItem
        /// treats an entry as expired when the current time is at or after this value.
        /// </summary>
        private DateTime _GetLimitDate(Inventory inventory)
        {
            // STG時はクローズ日を検証環境で指定できるが、インベントリAPIが返すクローズ日の時刻がJSTではなくUTCなので変換前にTimeManagerの時刻取得を使うと必ず期限切れと判定されてしまう
            var inventoryCreateJSTTime = DateTimeUtil.ConvertFromUTCtoJST(inventory.CreatedAt.ToDateTime());
            var inventoryCloseJSTTime = DateTimeUtil.ConvertFromUTCtoJST(inventory.ClosedAt.Value.ToDateTime());

            var threeYearsLater = inventoryCreateJSTTime.AddDays(Mana.Model.Config.Inventory.CLOSED_AT_LIMIT_DAYS);

            DateTime limitdate;
            if (threeYearsLater <= inventoryCloseJSTTime)
            {
                limitdate = inventoryCreateJSTTime.AddDays(Mana.Model.Config.Inventory.FORCE_CLOSED_AT_DATE);
            }
            else
            {
                limitdate = inventoryCloseJSTTime;
            }

            return limitdate;
        }
    }
}
