/*
 * Shows one page of present-box inventory entries as a pool of reusable cells, with page buttons,
 * a page counter, a receive-all button and an empty-state text. The owner calls Initialize with
 * the page size, then CalcAndUpdateLastPage with the full list so the page range is known, then
 * ShowItems for the page to display. The page buttons and cells do not change any state
 * themselves; they raise events, and the owner answers by calling ShowItems again. _currentPage
 * and _lastPage are shared by the paging methods and the page text.
 */
using MIDEFEN.Domain.TransactionObject.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using TeldaRel.Transaction;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Repository;
using Mana.Repository.MasterData;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.MainMenu.UI
{
	public class PresentBoxListView : GameBehaviour
	{
		[SerializeField] private GameObject _itemCellPrefab;
		[SerializeField] private UIGameButton _receiveAllItemButton;
		[SerializeField] private Text _pageText;
		[SerializeField] private TextLocalization _backText;
		[SerializeField] private UIGameButton _previousPageButton;
		[SerializeField] private UIGameButton _nextPageButton;
		
		/// <summary>
		/// Pool of every cell spawned so far; cells are hidden rather than destroyed and handed out
		/// again by _GetAvaiableItemCell.
		/// </summary>
		private List<PresentBoxListCellView> _cachedItemCellList = new List<PresentBoxListCellView>();
		private int _itemsPerPage;
		
		private int _currentPage = 1;
		private int _lastPage = 1;

		/// <summary>
		/// Each event starts with an empty handler, so Invoke works even when nothing has
		/// subscribed.
		/// </summary>
		public event Action<PresentBoxListCellView> onTouchPickUpItemButton = _ => { };
		public event Action onTouchPickUpAllItemButton = () => { };
		public event Action<int> onGoToPage = _ => { };
		
		public List<PresentBoxListCellView> ItemCellList => _cachedItemCellList;
		public int CurrentPage => _currentPage;
		public int LastPage => _lastPage;

		public void Initialize(int itemsPerPage)
		{
			_nextPageButton.onPointerUpHandler += OnTouchNextPage;
			_previousPageButton.onPointerUpHandler += OnTouchPreviousPage;
			// Must run before ShowItems or CalcAndUpdateLastPage, since both divide by
			// _itemsPerPage.
			_itemsPerPage = itemsPerPage;
		}

		public List<Inventory> GetItemListInPage(List<Inventory> inventoryList, int page)
		{
			// The length comes from _currentPage while the start comes from page, so _currentPage
			// must already hold that page. Example with 25 items and 10 per page: page 1 gives
			// (25-0)/10=2, so 10 items from index 0; page 3 gives (25-20)/10=0, so 25%10=5 items
			// from index 20. An empty list gives 0 items.
			var count = (inventoryList.Count - ((_currentPage - 1) * _itemsPerPage)) / _itemsPerPage > 0
				? _itemsPerPage : inventoryList.Count % _itemsPerPage;
			var itemList = inventoryList.GetRange(_itemsPerPage * (page - 1), count);
			return itemList;
		}
		
		public void ShowItems(List<Inventory> inventoryList, bool isShowNotReceived, int page)
		{
			var rectTransform = CachedTransform as RectTransform;
			// Resets the list's anchored position before it is refilled.
			rectTransform.anchoredPosition = Vector2.zero;
			
			// Hide every pooled cell first; only the cells for this page are reactivated below.
			ItemCellList.ForEach(itemCell => itemCell.CachedGameObject.SetActive(false));
			
			// Out-of-range requests from the page buttons land on the nearest valid page, which
			// relies on _lastPage being set by CalcAndUpdateLastPage.
			_currentPage = Mathf.Clamp(page, 1, _lastPage);
			var itemListInPage = GetItemListInPage(inventoryList, _currentPage);
			
			_receiveAllItemButton.gameObject.SetActive(isShowNotReceived && itemListInPage.Count != 0);
			_UpdatePageText();
			if (itemListInPage.Count == 0)
			{
				_backText.CachedGameObject.SetActive(true);
				// The empty-state text key depends on which list is being shown.
				_backText.ReplaceTextByKey(isShowNotReceived ? _TextKey.MAIN_MENU_PRESENT_BOX_NULL_RECEIVED.ToString() : _TextKey.MAIN_MENU_PRESENT_BOX_NULL_NOT_RECEIVED.ToString());
			}
			else
			{
				_backText.CachedGameObject.SetActive(false);
			}
			
			var cardRepository = CardInfoRepository.GetRepository();
			var currentJSTTime = GameSingleton<TimeManager>.Instance.GetCurrentJSTTime();
			
			foreach (var entry in itemListInPage.Select((inventory, index) => new { inventory, index }))
			{
				var inventory = entry.inventory;
				var index = entry.index;
				// Never fills more cells than one page holds.
				if (index >= _itemsPerPage) break;
				
				// Reuse a hidden cell if one exists; otherwise spawn one and subscribe to its
				// pick-up event once, at creation, so reused cells are not subscribed again.
				var itemCell = _GetAvaiableItemCell();
				if (itemCell == null)
				{
					itemCell = CommonUITools.SpawnPrefab<PresentBoxListCellView>(_itemCellPrefab, CachedTransform);
					itemCell.onTouchPickUpItemButton += _OnTouchPickUpItemButton;
					_cachedItemCellList.Add(itemCell);
				}
				itemCell.CachedGameObject.SetActive(true);
				
				var itemName = inventory.ItemName;
				// Card and gacha hall entries carry an id in ItemValue, so their display name is
				// looked up from the repository; other items keep ItemName.
				if (itemName == "CardMaster")
				{
					var card = cardRepository.CreateByCardId((uint)inventory.ItemValue);
					itemName = card.Name;
				}
				else if (itemName == "GachaHallMaster")
				{
					var data = GachaHallRepository.GetRepository().CreateById((uint)inventory.ItemValue);
					itemName = data.TicketName;
				}
				
				itemCell.SetParam(inventory, index, itemName, currentJSTTime, isShowNotReceived);
			}
			
			// All pooled cells, hidden ones included, are sorted by CreatedAt newest first, and
			// their sibling order is set to match so the visible cells appear newest first.
			_cachedItemCellList.Sort((a, b) => b.Inventory.CreatedAt.CompareTo(a.Inventory.CreatedAt));
			foreach (var entry in _cachedItemCellList.Select((itemCell, index) => new { itemCell, index }))
			{
				entry.itemCell.CachedTransform.SetSiblingIndex(entry.index);
			}
		}

		/// <summary>
		/// Example: 25 items at 10 per page gives ceil(2.5)=3 pages; an empty list gives 0, which
		/// _CalcAndUpdateLastPage raises to 1.
		/// </summary>
		public void CalcAndUpdateLastPage(List<Inventory> inventoryList) =>
			_CalcAndUpdateLastPage((int)Math.Ceiling((double)inventoryList.Count / (double)_itemsPerPage));
		
		public void SetReceiveAllItemButton(bool active)
		{
			_receiveAllItemButton.gameObject.SetActive(active);
			// Hiding the button also shows the empty-state text with the received key.
			if (!active)
			{
				_backText.CachedGameObject.SetActive(true);
				_backText.ReplaceTextByKey(_TextKey.MAIN_MENU_PRESENT_BOX_NULL_RECEIVED.ToString());
			}
			else
			{
				_backText.CachedGameObject.SetActive(false);
			}
		}
			
		public void OnTouchNextPage()
		{
			// Only requests a page; _currentPage changes when the handler calls ShowItems, which
			// clamps it.
			onGoToPage.Invoke(_currentPage + 1);
		}
			
		public void OnTouchPreviousPage()
		{
			onGoToPage.Invoke(_currentPage - 1);
		}
		
		public void OnTouchPickUpAllItemButton()
		{
			onTouchPickUpAllItemButton.Invoke();
		}

		private void _CalcAndUpdateLastPage(int lastPage)
		{
			// At least one page, so the counter never reads 1 / 0 and the clamp range in ShowItems
			// starts at 1.
			_lastPage = Mathf.Max(1, lastPage);
			_UpdatePageText();
		}

		private void _OnTouchPickUpItemButton(PresentBoxListCellView presentBoxListCellView)
		{
			onTouchPickUpItemButton.Invoke(presentBoxListCellView);
		}

		private PresentBoxListCellView _GetAvaiableItemCell()
		{
			for (var i = 0; i < _cachedItemCellList.Count; i++)
			{
				// An inactive cell counts as free.
				if (!_cachedItemCellList[i].CachedGameObject.activeSelf)
				{
					return _cachedItemCellList[i];
				}
			}
			return null;
		}

		private void _UpdatePageText()
		{
			// Example: on page 1 of 3 the previous button is hidden and the text reads 1 / 3; with
			// a single page both buttons are hidden.
			_previousPageButton.gameObject.SetActive(_currentPage != 1);
			_nextPageButton.gameObject.SetActive(_currentPage != _lastPage);
			_pageText.text = $"{_currentPage} / {_lastPage}";
		}

		private enum _TextKey
		{
			MAIN_MENU_PRESENT_BOX_NULL_RECEIVED,
			MAIN_MENU_PRESENT_BOX_NULL_NOT_RECEIVED,
		}
	}
}
