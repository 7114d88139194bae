/*
 * Drives the mission list screen: tabs choose a mission type, a toggle switches between
 * challengeable and achieved missions, and long lists are split into pages of 50 whose rows a
 * coroutine adds one per frame. Initialize wires the content container's events to the handlers
 * here and must run before BuildPage, which registers the back key and builds the first view. A
 * state value blocks tab, item, advice and toggle input while a detail or advice modal is open,
 * and OnModalWindowClosed returns it to idle. The back button removes the back-key entry, calls
 * the caller's callback, then hides and clears the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework;
using Mana.Framework.GameComponent;
using Mana.Framework.UI;
using Mana.GameComponent.Achivement.UI;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.Modal;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Gacha.UI;
using Mana.GameComponent.Mission.UI;
using Mana.Model.Card;
using Mana.Model.MasterData;
using Mana.Model.Mission;
using Mana.Model.PlayerData;
using Mana.Repository.MasterData;
using Mana.Repository.PlayerData;
using Mana.Service.Mission;
using UnityEngine;
using UniRx;
using Mana.Scene.Mission.Manager;
using Mana.Model;
using Mana.Model.Reward;

namespace Mana.GameComponent.Mission.Controller
{
	public class MissionController : SceneSingleton<MissionController>
	{
		/// <summary>
		/// Which mission list is shown; OnChangeTabButton flips between the two.
		/// </summary>
		public enum MissionDisplayType
		{
			Challengable,
			Cleared,
		}

		/// <summary>
		/// Idle is the only state in which tab, item, advice and toggle input is accepted; the
		/// others mark which modal is open.
		/// </summary>
		private enum State
		{
			Idle,
			Advice,
			CardDetail,
            GuardianDetail,
        }

		/// <summary>
		/// Tab indices; _CreateMissionList maps left to limited, centre to daily and any other
		/// index to normal missions.
		/// </summary>
		public static readonly int TAB_LEFT	 = 0;
		public static readonly int TAB_CENTER	 = 1;
		public static readonly int TAB_RIGHT	 = 2;
		/// <summary>
		/// Rows per page, used both for the page count and for the coroutine's index range.
		/// </summary>
		private static int _ITEMS_PER_PAGE = 50;


		[SerializeField]
		private GameObject _missionCanvasGameObject;

		[SerializeField]
		private MissionContentContainer _missionSceneContentContainer;
		
		[SerializeField]
		private MissionFooterContainer _footerContainer;

		private State      _state;
		private MissionDisplayType _missionDisplayType;
		
		/// <summary>
		/// Missions for the current tab and view, sorted by display priority; the row coroutine and
		/// advice scrolling index into it.
		/// </summary>
		private List<UserMissionModel> _userMissionModelList;

		private Mana.Repository.MasterData.GuardianRepository _guardianRepository;
        private Mana.Repository.MasterData.AllianceRepository _allianceRepository;
        private Mana.Repository.MasterData.SkillRepository _skillRepository;
        private Mana.Repository.MasterData.SkillKeywordRepository _skillKeywordRepository;
        private Mana.Repository.MasterData.TitleRepository _titleRepository;
		/// <summary>
		/// Row-building coroutine in progress, stopped before a new list is built so two coroutines
		/// do not add rows to the same container.
		/// </summary>
		private Coroutine             _runningCoroutine;
		
		/// <summary>
		/// Handle of the back-key entry pushed by BuildPage, used to remove it when leaving.
		/// </summary>
		private uint _backKeySeq;

		private int _currentTabIndex;
		
		/// <summary>
		/// Page number counted from 1.
		/// </summary>
		private int _currentPage = 1;

		private Action _onClickBackButtonCallback;
		
		/// <summary>
		/// Creates master-data repositories, passes the guardian and title ones to the container
		/// together with the tab and modal-close callbacks, then subscribes the back, toggle and
		/// paging handlers to its events.
		/// </summary>
		public void Initialize(Action onClickBackButtonCallback, ModalWindowManager modalWindowManager)
		{
			_guardianRepository = new Mana.Repository.MasterData.GuardianRepository(MasterContextMap.Default);
            _allianceRepository = new Mana.Repository.MasterData.AllianceRepository(MasterContextMap.Default);
            _skillRepository = new Mana.Repository.MasterData.SkillRepository(MasterContextMap.Default);
            _skillKeywordRepository = new Mana.Repository.MasterData.SkillKeywordRepository(MasterContextMap.Default);
            _titleRepository = new Mana.Repository.MasterData.TitleRepository(MasterContextMap.Default);

			_missionSceneContentContainer.Initialize(_guardianRepository, _titleRepository, OnTabClicked, OnModalWindowClosed, modalWindowManager);
			_onClickBackButtonCallback = onClickBackButtonCallback;
			_missionSceneContentContainer.onBackToPrevious	+= OnClickBackButton;
			_missionSceneContentContainer.onChangeTabButton	+= OnChangeTabButton;
			_missionSceneContentContainer.onTouchNextPage += OnTouchNextPage;
			_missionSceneContentContainer.onTouchPreviousPage += OnTouchPreviousPage;
		}
		
		/// <summary>
		/// 呼び出し元でPushされたBackKeyを更新すること
		/// </summary>
		public void BuildPage(int tabIndex = 0)
		{
			// Pushes a back-key handler and keeps its handle; the page itself is built inside the
			// connecting overlay.
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnClickBackButton, true);

			Observable.ReturnUnit()
				.UsingConnectingOverlayWith(_ => _LoadAchievementList(tabIndex))
				.Subscribe(_ => { });
		}

		/// <summary>
		/// Builds the page synchronously, then emits one value and completes the subject.
		/// </summary>
		private IObservable<Unit> _LoadAchievementList(int tabIndex)
		{
			var subject = new Subject<Unit>();

			_BuildPage(tabIndex);
			
			subject.OnNext(Unit.Default);
			subject.OnCompleted();

			return subject;
		}

		/// <summary>
		/// Every build starts in the idle state on the challengeable view, whatever was shown
		/// before.
		/// </summary>
		private void _BuildPage(int tabIndex)
		{
			_missionCanvasGameObject.SetActive(true);
			_missionSceneContentContainer.Show();

			_state					 = State.Idle;
			_missionDisplayType = MissionDisplayType.Challengable;
			_currentTabIndex		 = tabIndex;
			
			_SetTab(_missionDisplayType, _currentTabIndex);
			_CreateMissionList(_missionDisplayType, _currentTabIndex);
			
		}
		
		/// <summary>
		/// Ignores clicks while a modal is open and events from tabs switching off, so only the
		/// newly selected tab rebuilds the list, starting at page 1.
		/// </summary>
		public void OnTabClicked(Tab tab)
		{
			if (_state != State.Idle)
			{
				return;
			}
			if (!tab.IsOn)
			{
				return;
			}
			
			_currentTabIndex = ((MissionTab)tab).Index;
			
			_CreateMissionList(_missionDisplayType, _currentTabIndex);
			
			return;
		}
		
		/// <summary>
		/// Opens a card or guardian detail modal using the reward foreign key parsed as an unsigned
		/// id; other reward types change nothing.
		/// </summary>
		public void OnClickedItem(UserMissionModel userMissionModel)
		{
			if (_state != State.Idle)
			{
				return;
			}

			switch (userMissionModel.MissionModel.RewardItemType)
			{
				case RewardType.Card:
					// カード詳細へ
					_state = State.CardDetail;
					var cardInfo = CardInfo.Create(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
					_missionSceneContentContainer.ShowCardDetailModalWindow(cardInfo);
					break;
				case RewardType.Guardian:
					// ガーディアン詳細へ
					_state = State.GuardianDetail;
					var guardianModel = _guardianRepository.CreateById(uint.Parse(userMissionModel.MissionModel.RewardForeignKey));
					var allianceModel = _allianceRepository.CreateById(guardianModel.AllianceId);
					var skillModel = _skillRepository.CreateById(guardianModel.SkillId);
					// Keywords are keyed by their Key, so a repeated key would make ToDictionary
					// throw.
					_missionSceneContentContainer.ShowGuardianDetailModalWindow(guardianModel, allianceModel, skillModel, _skillKeywordRepository.CreateAll().ToDictionary(e => e.Key, e => e));
					break;
			}
		}

		/// <summary>
		/// Locks scrolling, scrolls to the mission's position in the current list and shows its
		/// description in the advice modal; the footer switch stays off until OnModalWindowClosed
		/// turns it back on.
		/// </summary>
		public void OnClickedAdvice(UserMissionModel userMissionModel)
		{
			if (_state != State.Idle)
			{
				return;
			}

			_state = State.Advice;
			
			_missionSceneContentContainer.SetScrollLock(true);
			_missionSceneContentContainer.MoveScrollListIndex(_userMissionModelList.IndexOf(userMissionModel), true);
			_missionSceneContentContainer.ShowAdviceModalWindow(userMissionModel.MissionModel.Description, Model.Config.DEFAULT_NAVIGATION_CHARA_ID);
			
			_footerContainer.SetSwitchButton(false);
		}

		/// <summary>
		/// Also runs from the back key; the caller's callback runs before the list is destroyed and
		/// the canvas hidden.
		/// </summary>
		public void OnClickBackButton()
		{
			_backKeySeq = GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			
			_onClickBackButtonCallback();

			_footerContainer.SetSwitchButton(true);
			_missionSceneContentContainer.DestroyAllMissionList();
			_missionCanvasGameObject.SetActive(false);
			_missionSceneContentContainer.Close();
			
			// 入力ロックをトランザクション後に解除するためクリア
			GameSingleton<TouchGuardManager>.Instance.Clear();
		}

		public void OnChangeTabButton()
		{
			if (_state != State.Idle)
			{
				return;
			}

			// Keeps the current tab and goes back to page 1.
			_missionDisplayType = (_missionDisplayType == MissionDisplayType.Challengable) ? MissionDisplayType.Cleared : MissionDisplayType.Challengable;
			_SetTab(_missionDisplayType, _currentTabIndex);
			
			_CreateMissionList(_missionDisplayType, _currentTabIndex);
		}

		//ModalWindowがClose時にコール。
		public void OnModalWindowClosed()
		{
			// Returns to idle so list input is accepted again.
			_state		  = State.Idle;
			_footerContainer.SetSwitchButton(true);
		}

		public void GoToPage(int page)
		{
			_CreateMissionList(_missionDisplayType, _currentTabIndex, page);
		}

		public void OnTouchNextPage()
		{
			// Can ask for a page past the end; _CreateMissionList clamps it to the last page.
			GoToPage(_currentPage + 1);
		}

		public void OnTouchPreviousPage()
		{
			// Never asks for less than page 1.
			GoToPage(Math.Max(1, _currentPage - 1));
		}
		
		/// <summary>
		/// Clears the rows, selects missions of the tab's type for the view, computes paging,
		/// restarts the row coroutine and updates the challengeable badges.
		/// </summary>
		private void _CreateMissionList(MissionDisplayType type, int index, int page = 1)
		{
			_currentPage = page;
			
			//一度リストのScrollRectを0に戻す。
			_missionSceneContentContainer.MoveScrollListIndex(0, false);
			_missionSceneContentContainer.DestroyAllMissionList();

			// Index 1 gives daily missions; 2 or any other value gives normal ones.
			var missionType = index == TAB_LEFT ? MissionType.Limited : index == TAB_CENTER ? MissionType.Daily : MissionType.Normal;
			var dailyMissionChallengableNum = 0;
			var limitedMissionChallengableNum = 0;
			
			if (type == MissionDisplayType.Challengable)
			{
				_userMissionModelList = GameSingleton<MissionManager>.Instance.UserMissionCollection.ChallengableList
					.Where(userMissionModel => userMissionModel.MissionModel.MissionType == missionType)
					.OrderBy(userMissionModel => userMissionModel.MissionModel.DisplayPriority)
					.ToList();
					
				// Badge counts cover all challengeable missions, not only the selected tab.
				dailyMissionChallengableNum = GameSingleton<MissionManager>.Instance.UserMissionCollection.ChallengableList.Count(userMissionModel => userMissionModel.MissionModel.MissionType == MissionType.Daily);
				limitedMissionChallengableNum = GameSingleton<MissionManager>.Instance.UserMissionCollection.ChallengableList.Count(userMissionModel => userMissionModel.MissionModel.MissionType == MissionType.Limited);
			}
			else
			{
				// Achieved missions are also filtered to those whose IsOpen is true.
				_userMissionModelList = GameSingleton<MissionManager>.Instance.UserMissionCollection.AchievedList
					.Where(userMissionModel => userMissionModel.MissionModel.MissionType == missionType)
					.Where(userMissionModel => userMissionModel.MissionModel.IsOpen)
					.OrderBy(userMissionModel => userMissionModel.MissionModel.DisplayPriority)
					.ToList();
			}

			// ページングに必要な値を算出
			var maxPage = Math.Max(1, (int) Math.Ceiling((double) _userMissionModelList.Count / _ITEMS_PER_PAGE));
			// With 120 missions, 120 / 50 = 2.4 rounds up to 3 pages, and with none maxPage is
			// still 1, so a request for page 5 becomes 3 or 1.
			_currentPage = Mathf.Clamp(page, 1, maxPage);
			_missionSceneContentContainer.UpdatePageText(_currentPage, maxPage);
			
			if (_runningCoroutine != null)
			{
				StopCoroutine(_runningCoroutine);
			}
			// The coroutine reads _userMissionModelList, so it starts only after this build's list
			// is set.
			_runningCoroutine = StartCoroutine(_CreateMissionPrefab(_currentPage));

			// Badge counts and visibility change only in the challengeable view; a count of zero
			// hides its badge.
			if (type == MissionDisplayType.Challengable)
			{
				_missionSceneContentContainer.SetDailyMissionChallengableNum(dailyMissionChallengableNum);
				_missionSceneContentContainer.SetLimitedMissionChallengableNum(limitedMissionChallengableNum);
				if (type == MissionDisplayType.Cleared)
				{
					_missionSceneContentContainer.HideDailyMissionChallengableNum();
					_missionSceneContentContainer.HideLimitedMissionChallengableNum();
				}
				else
				{
					if (dailyMissionChallengableNum > 0)
					{
						_missionSceneContentContainer.ShowDailyMissionChallengableNum();
					}
					else
					{
						_missionSceneContentContainer.HideDailyMissionChallengableNum();	
					}

					if (limitedMissionChallengableNum > 0)
					{
						_missionSceneContentContainer.ShowLimitedMissionChallengableNum();
					}
					else
					{
						_missionSceneContentContainer.HideLimitedMissionChallengableNum();
					}	
				}
			}
			
			_missionSceneContentContainer.UpdateMissionList(type, index);
		}

		/// <summary>
		/// Adds one row per frame from the page's first index; page 2 starts at index 50 and stops
		/// after index 99 when the counter reaches 100, or earlier at the end of the list.
		/// </summary>
		private IEnumerator _CreateMissionPrefab(int page = 1)
		{
			var initialCount = (page - 1) * _ITEMS_PER_PAGE;
			var _userMissionModelListCount = _userMissionModelList.Count;
			for (var i = initialCount; i < _userMissionModelListCount; i++)
			{
				var userMissionModel = _userMissionModelList[i];
				_missionSceneContentContainer.CreateMissionList(userMissionModel, OnClickedItem, OnClickedAdvice);

				initialCount++;
				if (initialCount >= page * _ITEMS_PER_PAGE)
				{
					yield break;
				}
				yield return null;
			}
			
			// Reached only when the list ends before the page limit.
			_runningCoroutine = null;
		}
		
		/// <summary>
		/// Sets the tab labels for the view type and selects the tab at the given index.
		/// </summary>
		private void _SetTab(MissionDisplayType type, int index)
		{
			_missionSceneContentContainer.SetTabText(type);
			_missionSceneContentContainer.SetTab(index);
		}		
	}
}
