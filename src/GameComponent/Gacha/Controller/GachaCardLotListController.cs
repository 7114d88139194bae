/*
 * Shows a gacha's card lot list, which is the cards that can be drawn, grouped by rarity tab and
 * split into pages of ten, each card with its draw probability. CreateCardLotList fetches two item
 * sets, an assurance set and a normal set, once per gacha ID and sorts them into per-rarity lists.
 * BuildPage and ChangeCardLotList then pick which set is shown. SelectedTabButton builds one page
 * of card objects through a coroutine, one card per frame, and page or tab changes restart it. The
 * current mode, rarity index and page index persist between BuildPage calls, so reopening the page
 * restores the last view.
 */
using static MIDEFEN.Domain.TransactionObject.SakashoGetItemSetRecord;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.UI;
using Mana.Model.Card;
using static Mana.Model.Config.Card;
using Mana.Service.Gacha;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.Gacha.Controller
{
	public class GachaCardLotListController : GameBehaviour
	{
		private enum Mode
		{
			ASSURANCE,
			NORMAL
		}

		/// <summary>
		/// Wraps one running page-building coroutine so it can be stopped from outside without
		/// losing its completion callback, because anything waiting on onCompleted is still
		/// notified when the page is replaced early.
		/// </summary>
		private class CreateCardInfoListCoroutineManager
		{
			private GachaCardLotListController _controller;

			private Coroutine _createCardInfoListCoroutine;

			private Action _onCompleted;

			/// <summary>
			/// Makes stopping idempotent, so the stop and onCompleted run at most once per manager.
			/// </summary>
			private bool _isStoppedCoroutine;

			public CreateCardInfoListCoroutineManager(GachaCardLotListController controller, Coroutine createCardInfoListCoroutine, Action onCompleted = null)
			{
				_controller = controller;
				_createCardInfoListCoroutine = createCardInfoListCoroutine;
				_onCompleted = onCompleted;
				_isStoppedCoroutine = false;
			}

			public void StopCreateCardInfoListCoroutine()
			{
				if (!_isStoppedCoroutine)
				{
					_isStoppedCoroutine = true;
					if (_controller != null)
					{
						_controller.StopCoroutine(_createCardInfoListCoroutine);
					}
					if (_onCompleted != null)
					{
						_onCompleted();
						_onCompleted = null;
					}
				}
			}
		}

		private const int _PAGE_MAX_NUM = 10;

		private const int _DEFAULT_RARITY_INDEX = 0;

		private const int _DEFAULT_PAGE_INDEX = 0;

		[SerializeField]
		private GachaCardLotListContainer _gachaCardLotListContainer;

		[SerializeField]
		private List<RarityTab> _normalRarityTabList = new List<RarityTab>();

		[SerializeField]
		private List<RarityTab> _assuranceRarityTabList = new List<RarityTab>();

		[SerializeField]
		private ModalWindow _gachaCardInfoModalWindow;

		private CreateCardInfoListCoroutineManager _createCardInfoListCoroutineManager;

		private GachaSceneController _gachaSceneController;

		private Dictionary<int, List<CardInfo>> _normalRarityToCardInfoListMap = new Dictionary<int, List<CardInfo>>();

		private Dictionary<int, List<string>> _normalRarityToCardProbabilityListMap = new Dictionary<int, List<string>>();

		private Dictionary<int, List<CardInfo>> _assuranceRarityToCardInfoListMap = new Dictionary<int, List<CardInfo>>();

		private Dictionary<int, List<string>> _assuranceRarityToCardProbabilityListMap = new Dictionary<int, List<string>>();

		private CommonCardDetailModalWindow _commonCardDetailModalWindow;

		private int _currentRarityIndex;

		private int _currentPageIndex;

		private int _currentMaxPageIndex;

		private Dictionary<int, string> _normalRarityToProbabilityMap = new Dictionary<int, string>();

		private Dictionary<int, string> _assuranceRarityToProbabilityMap = new Dictionary<int, string>();

		private uint _loadedGachaId;

		private bool _dispLot;

		private Mode _currentMode;

		/// <summary>
		/// Must run before CreateCardLotList, because that method calls Clear on the per-rarity
		/// lists created here and would throw on missing keys. It also seeds both tab lists so that
		/// only tab 0 is on.
		/// </summary>
		public void Initialize(GachaSceneController controller)
		{
			_loadedGachaId = 0u;
			_gachaSceneController = controller;
			for (int i = 0; i < _normalRarityTabList.Count; i++)
			{
				_SetCallback(i);
			}
			_gachaCardLotListContainer.Initialize();
			for (int j = (int)Rarity.BASIC; j <= (int)Rarity.LEGENDARY; j++)
			{
				_normalRarityToCardInfoListMap[j] = new List<CardInfo>();
				_normalRarityToCardProbabilityListMap[j] = new List<string>();
				_assuranceRarityToCardInfoListMap[j] = new List<CardInfo>();
				_assuranceRarityToCardProbabilityListMap[j] = new List<string>();
			}
			for (int k = 0; k < _normalRarityTabList.Count; k++)
			{
				_normalRarityTabList[k].IsOn = (k == 0);
				_normalRarityTabList[k].UpdateView();
			}
			for (int l = 0; l < _assuranceRarityTabList.Count; l++)
			{
				_assuranceRarityTabList[l].IsOn = (l == 0);
				_assuranceRarityTabList[l].UpdateView();
			}
			_gachaCardLotListContainer.touchCardListHandler = OnClickCardList;
		}

		private List<RarityTab> _GetRarityTabList()
		{
			if (_currentMode == Mode.ASSURANCE)
			{
				return _assuranceRarityTabList;
			}
			return _normalRarityTabList;
		}

		/// <summary>
		/// Taking i as a parameter gives each delegate its own copy of the index. The same index is
		/// wired to the matching tab in both lists, and _OnRarityTabClicked resolves it against
		/// whichever list the current mode uses.
		/// </summary>
		private void _SetCallback(int i)
		{
			if (i < _normalRarityTabList.Count)
			{
				_normalRarityTabList[i].onTabClick += delegate
				{
					_OnRarityTabClicked(i);
				};
			}
			if (i < _assuranceRarityTabList.Count)
			{
				_assuranceRarityTabList[i].onTabClick += delegate
				{
					_OnRarityTabClicked(i);
				};
			}
		}

		public IObservable<Unit> CreateCardLotList()
		{
			// Cached by gacha ID, so reopening the same gacha skips both fetches and keeps the
			// last mode, tab and page. A new ID resets the view to assurance mode, tab 0, page 0.
			if (_loadedGachaId != _gachaSceneController.CurrentGachaHallModel.ID)
			{
				_currentMode = Mode.ASSURANCE;
				_currentRarityIndex = 0;
				_currentPageIndex = 0;
				bool isActiveRarityLot = false;
				_gachaCardLotListContainer.ChangeCardLotList(isActiveRarityLot, _gachaSceneController.CurrentGachaHallModel.IsRankUpSaleGacha());
				for (int i = (int)Rarity.BASIC; i <= (int)Rarity.LEGENDARY; i++)
				{
					_normalRarityToCardInfoListMap[i].Clear();
					_normalRarityToCardProbabilityListMap[i].Clear();
					_assuranceRarityToCardInfoListMap[i].Clear();
					_assuranceRarityToCardProbabilityListMap[i].Clear();
					_normalRarityToProbabilityMap[i] = string.Empty;
					_assuranceRarityToProbabilityMap[i] = string.Empty;
				}
				// Assurance probabilities are filled only for RARE up to LEGENDARY, and only where
				// the "rarity_N" group key exists. Any other rarity keeps the empty string set
				// just above.
				IObservable<Unit> getAssurance = new SakashoGetItemSetRecordProcess().StartProcess("gacha_" + _gachaSceneController.CurrentGachaHallModel.ID + "_assurance").Do(delegate(NormalLotItemsetContainer container)
				{
					container.EntryList.ForEach(delegate(MIDEFEN.Domain.TransactionObject.Response.NormalLotItemset normalLotItemSet)
					{
						CardInfo cardInfo = CardInfo.Create(normalLotItemSet.Value);
						int rarity = (int)cardInfo.Rarity;
						_assuranceRarityToCardInfoListMap[rarity].Add(cardInfo);
						_assuranceRarityToCardProbabilityListMap[rarity].Add(normalLotItemSet.Probability);
					});
					for (int j = (int)Rarity.RARE; j <= (int)Rarity.LEGENDARY; j++)
					{
						string key = "rarity_" + j.ToString();
						if (container.GroupKeys.Contains(key))
						{
							_assuranceRarityToProbabilityMap[j] = container.ProbabilityFor(key, true);
						}
					}
				}).AsUnitObservable();
				// Unlike assurance, every rarity from COMMON up gets whatever ProbabilityFor
				// returns, with no check that the group key exists.
				IObservable<Unit> getNormal = new SakashoGetItemSetRecordProcess().StartProcess("gacha_" + _gachaSceneController.CurrentGachaHallModel.ID + "_normal").Do(delegate(NormalLotItemsetContainer container)
				{
					container.EntryList.ForEach(delegate(MIDEFEN.Domain.TransactionObject.Response.NormalLotItemset normalLotItemSet)
					{
						CardInfo cardInfo = CardInfo.Create(normalLotItemSet.Value);
						int rarity = (int)cardInfo.Rarity;
						_normalRarityToCardInfoListMap[rarity].Add(cardInfo);
						_normalRarityToCardProbabilityListMap[rarity].Add(normalLotItemSet.Probability);
					});
					for (int j = (int)Rarity.COMMON; j <= (int)Rarity.LEGENDARY; j++)
					{
						string key = "rarity_" + j.ToString();
						_normalRarityToProbabilityMap[j] = container.ProbabilityFor(key, true);
					}
				}).AsUnitObservable();
				// SelectMany runs the assurance fetch to completion before the normal fetch
				// starts. The ID is recorded only after both succeed, so a failed fetch leaves
				// _loadedGachaId unchanged and the next call fetches again.
				return Observable.ReturnUnit().SelectMany((Unit _) => getAssurance).SelectMany((Unit _) => getNormal)
					.Do(delegate
					{
						_loadedGachaId = _gachaSceneController.CurrentGachaHallModel.ID;
					})
					.AsUnitObservable();
			}
			return Observable.ReturnUnit();
		}

		/// <summary>
		/// Toggles between assurance and normal mode. The flag passed to the container is true when
		/// switching into normal mode, which matches the false passed for assurance in
		/// CreateCardLotList. The view always returns to tab 0, page 0.
		/// </summary>
		public void ChangeCardLotList()
		{
			bool isNormalMode = _currentMode == Mode.NORMAL;
			_gachaCardLotListContainer.ChangeCardLotList(!isNormalMode, _gachaSceneController.CurrentGachaHallModel.IsRankUpSaleGacha());
			if (!isNormalMode)
			{
				_currentMode = Mode.NORMAL;
				_normalRarityTabList[0].IsOn = true;
				_normalRarityTabList[0].UpdateView();
			}
			else
			{
				_currentMode = Mode.ASSURANCE;
				_assuranceRarityTabList[0].IsOn = true;
				_assuranceRarityTabList[0].UpdateView();
			}
			_SetRarityLot();
			SelectedTabButton(0);
		}

		/// <summary>
		/// The returned subject emits once and completes when the page's card objects are built. It
		/// also completes if that build is interrupted, because the manager's stop still invokes
		/// the callback.
		/// </summary>
		public IObservable<Unit> BuildPage(bool dispRarityLot)
		{
			Subject<Unit> subject = new Subject<Unit>();
			_gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.Default);
			// Read later by _CreateCardInfoList to decide whether each card shows its probability
			// text or an empty string.
			_dispLot = dispRarityLot;
			_gachaCardInfoModalWindow.Show(false);
			_gachaCardLotListContainer.SetActiveRarityLot(dispRarityLot);
			_SetRarityLot();
			_gachaCardLotListContainer.CachedGameObject.SetActive(true);
			if (_currentMode == Mode.NORMAL)
			{
				_normalRarityTabList[_currentRarityIndex].IsOn = true;
				_normalRarityTabList[_currentRarityIndex].UpdateView();
			}
			else
			{
				_assuranceRarityTabList[_currentRarityIndex].IsOn = true;
				_assuranceRarityTabList[_currentRarityIndex].UpdateView();
			}
			SelectedTabButton(_currentRarityIndex, _currentPageIndex, delegate
			{
				subject.OnNext(Unit.Default);
				subject.OnCompleted();
			});
			return subject;
		}

		/// <summary>
		/// Pushes each rarity's overall probability string for the current mode into the container
		/// slot given by _RarityToIndex.
		/// </summary>
		private void _SetRarityLot()
		{
			bool isNormalMode = _currentMode == Mode.NORMAL;
			for (int i = (int)Rarity.BASIC; i <= (int)Rarity.LEGENDARY; i++)
			{
				int rarityIndex = _RarityToIndex(i);
				if (isNormalMode)
				{
					_gachaCardLotListContainer.SetRarityLot(rarityIndex, _normalRarityToProbabilityMap[i], isNormalMode);
				}
				else
				{
					_gachaCardLotListContainer.SetRarityLot(rarityIndex, _assuranceRarityToProbabilityMap[i], isNormalMode);
				}
			}
		}

		/// <summary>
		/// Any build still running is stopped first, which fires its callback, and its objects are
		/// destroyed, so two coroutines never add cards to the container at once. Example: 23 cards
		/// give ceil(23 / 10) = 3 pages, indices 0 to 2. An empty rarity gives a max page index of
		/// 0.
		/// </summary>
		public void SelectedTabButton(int rarityIndex, int page = 0, Action onCompleted = null)
		{
			if (_createCardInfoListCoroutineManager != null)
			{
				_createCardInfoListCoroutineManager.StopCreateCardInfoListCoroutine();
				_createCardInfoListCoroutineManager = null;
			}
			_DeleteCardInfoObjectAll();
			_currentRarityIndex = rarityIndex;
			int rarity = _IndexToRarity(rarityIndex);
			List<CardInfo> cardInfoList;
			List<string> cardLotList;
			if (_currentMode == Mode.NORMAL)
			{
				cardInfoList = _normalRarityToCardInfoListMap[rarity];
				cardLotList = _normalRarityToCardProbabilityListMap[rarity];
			}
			else
			{
				cardInfoList = _assuranceRarityToCardInfoListMap[rarity];
				cardLotList = _assuranceRarityToCardProbabilityListMap[rarity];
			}
			_currentPageIndex = page;
			_currentMaxPageIndex = (int)Mathf.Ceil((float)cardInfoList.Count / _PAGE_MAX_NUM);
			_gachaCardLotListContainer.SetPage(page, _currentMaxPageIndex, cardInfoList.Count);
			// StartCoroutine runs the coroutine synchronously up to its first yield, so the
			// manager is assigned only after that point.
			_createCardInfoListCoroutineManager = new CreateCardInfoListCoroutineManager(this, StartCoroutine(_CreateCardInfoList(cardInfoList, cardLotList, onCompleted)), onCompleted);
		}

		private IEnumerator _CreateCardInfoList(List<CardInfo> cardInfoList, List<string> cardLotList, Action onCompleted)
		{
			// This first yield keeps an empty list from nulling
			// _createCardInfoListCoroutineManager before SelectedTabButton has stored the new
			// manager. Without it, a finished manager would stay referenced.
			yield return null;
			if (cardInfoList.Count == 0)
			{
				_createCardInfoListCoroutineManager = null;
				if (onCompleted != null)
				{
					onCompleted();
				}
			}
			else
			{
				// Page 2 of 23 cards builds indices 20 to 22, because max is min(23, 30) = 23 and
				// i starts at 20. Yielding after each card spreads object creation over frames.
				int max = Mathf.Min(cardInfoList.Count, (_currentPageIndex + 1) * _PAGE_MAX_NUM);
				int i = _currentPageIndex * _PAGE_MAX_NUM;
				while (i < max)
				{
					_CreateCardInfoObject(cardInfoList[i], _dispLot ? cardLotList[i] : string.Empty);
					yield return null;
					i++;
				}
				// Clearing the field here means a later SelectedTabButton will not stop this
				// finished manager, so onCompleted is not called a second time.
				_createCardInfoListCoroutineManager = null;
				if (onCompleted != null)
				{
					onCompleted();
				}
			}
		}

		/// <summary>
		/// Hides both the info modal and the card detail window, destroys all card objects, and
		/// switches the background back to the temple.
		/// </summary>
		public void DestroyPage()
		{
			_gachaCardInfoModalWindow.Hide();
			_HideCardDetail();
			_DeleteCardInfoObjectAll();
			_gachaSceneController.GachaBgContainer.Set(GachaBgContainer.BgType.GachaTemple);
		}

		/// <summary>
		/// At the last page nothing is rebuilt, but the touch guard is still cleared, so the UI is
		/// released whichever branch runs. When a page is built, clearing waits until that build
		/// completes.
		/// </summary>
		public void IncrimentPageIndex()
		{
			if (_currentPageIndex < _currentMaxPageIndex - 1)
			{
				_currentPageIndex++;
				SelectedTabButton(_currentRarityIndex, _currentPageIndex, delegate
				{
					GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
				});
			}
			else
			{
				GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
			}
		}

		/// <summary>
		/// Mirrors IncrimentPageIndex. At page 0 it only clears the touch guard.
		/// </summary>
		public void DecrimentPageIndex()
		{
			if (_currentPageIndex > 0)
			{
				_currentPageIndex--;
				SelectedTabButton(_currentRarityIndex, _currentPageIndex, delegate
				{
					GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
				});
			}
			else
			{
				GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
			}
		}

		/// <summary>
		/// The detail window is spawned once, on the first click, and then reused. A click while it
		/// is already visible returns early and leaves the touch guard as it is.
		/// </summary>
		public void OnClickCardList(CardInfo cardInfo)
		{
			if (_commonCardDetailModalWindow == null)
			{
				_commonCardDetailModalWindow = CommonUITools.SpawnPrefab<CommonCardDetailModalWindow>(_gachaSceneController.CommonCardDetailModalWindowPrefab, _gachaCardLotListContainer.CachedTransform, true);
			}
			else if (_commonCardDetailModalWindow.CachedGameObject.activeSelf)
			{
				return;
			}
			_commonCardDetailModalWindow.Show(cardInfo);
			TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_open-window_1", false, null);
			GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
		}

		private void _HideCardDetail()
		{
			if (_commonCardDetailModalWindow != null)
			{
				_commonCardDetailModalWindow.CachedGameObject.SetActive(false);
				TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "cmn_close-window_1", false, null);
			}
		}

		/// <summary>
		/// Clicking the tab that is already on, or an index beyond the current mode's tab list,
		/// does nothing.
		/// </summary>
		private void _OnRarityTabClicked(int index)
		{
			if (_GetRarityTabList().Count > index && !_GetRarityTabList()[index].IsOn)
			{
				SelectedTabButton(index, 0, delegate
				{
					GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
				});
			}
		}

		/// <summary>
		/// Tab index to rarity: 0 is LEGENDARY, 1 is EPIC, 2 is RARE and 3 is COMMON. Any other
		/// index falls back to LEGENDARY.
		/// </summary>
		private int _IndexToRarity(int index)
		{
			switch (index)
			{
			case 0:
				return (int)Rarity.LEGENDARY;
			case 1:
				return (int)Rarity.EPIC;
			case 2:
				return (int)Rarity.RARE;
			case 3:
				return (int)Rarity.COMMON;
			default:
				return (int)Rarity.LEGENDARY;
			}
		}

		/// <summary>
		/// Maps raw rarity values 5, 4, 3 and 2 to tab indices 0 to 3. Any other value maps to
		/// index 0.
		/// </summary>
		private int _RarityToIndex(int rarity)
		{
			switch (rarity)
			{
			case 5:
				return 0;
			case 4:
				return 1;
			case 3:
				return 2;
			case 2:
				return 3;
			default:
				return 0;
			}
		}

		private void _CreateCardInfoObject(CardInfo cardInfo, string probability)
		{
			_gachaCardLotListContainer.CreateCardList(cardInfo, probability);
		}

		private void _DeleteCardInfoObjectAll()
		{
			_gachaCardLotListContainer.DestroyAllCardList();
		}
	}
}
