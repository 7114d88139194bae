/*
 * Builds and drives a scrollable list of deck rows, one DeckBaseContainer per UserDeck, and passes
 * each row's events outward through this class's own events. Rows are spawned from a prefab or
 * reused from a queue of deleted rows, and _deckBaseList holds the active rows. Transit switches a
 * row between List and Detail. Opening hides the other rows, locks scrolling and slides the
 * content so the row sits at the top. Closing slides the content to a position computed from the
 * row's index and then restores scrolling. Show and Hide fade the whole panel through its
 * CanvasGroup, and each kills the other's tween first.
 */
using Mana.Framework.GameComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Deck;
using Mana.GameComponent.Deck.UI.DeckSelect;
using Mana.Model.Card;
using Mana.Model.Deck;
using Mana.Model.Shop;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Mana.GameComponent.Common.UI.DeckSelect
{
	/// <summary>
	/// デッキの一覧画面のコンテナ。
	/// デッキの選択、作成、詳細状態の遷移、スクロールの制御などデッキの一連の操作を担当する。
	/// </summary>
	public class DeckSelectContainer : GameBehaviour
	{
		/// <summary>
		/// Added to the content's slide target when a row opens; the default shifts the target 20
		/// units further along y.
		/// </summary>
		[SerializeField]
		protected Vector2 _parentLocalPositionDiffForDetail = new Vector2(0f, 20f);
		[SerializeField]
		protected GameObject _deckBaseContainerPrefab;
		[SerializeField]
		protected Transform _deckBaseParentTransform;
		[SerializeField]
		protected Image _scrollColliderImage;
		[SerializeField]
		protected ScrollRect _scrollRect;
		[SerializeField]
		protected Scrollbar _scrollBar;
		[SerializeField]
		protected float _openSlideDuration = 0.2f;
		/// <summary>
		/// Seconds into the opening slide at which the row's own Detail transition starts, so with
		/// the defaults it overlaps the 0.2 second slide.
		/// </summary>
		[SerializeField]
		protected float _openDeckDelay = 0.1f;
		[SerializeField]
		protected float _closeSlideDuration = 0.4f;
		[SerializeField]
		protected float _fadeInDuration = 0.3f;
		[SerializeField]
		protected float _fadeInDelay;
		[SerializeField]
		protected float _fadeOutDuration = 0.15f;
		[SerializeField]
		protected float _fadeOutDelay;
		[SerializeField]
		protected GameObject _noDeckExplainContainer;
		[SerializeField]
		private DeckDetailCardContainerList _deckDetailCardContainerList;

		/// <summary>
		/// The content's anchored position, saved each time a row opens.
		/// </summary>
		protected Vector2 _lastScrollPosition = Vector2.zero;
		/// <summary>
		/// Rows removed by DeleteDeckBaseContainer stay here deactivated, and
		/// _GetOrCreateDeckBaseContainer hands them out again before it spawns any new prefab.
		/// </summary>
		protected Queue<DeckBaseContainer> _deckBaseContainerCacheQueue = new Queue<DeckBaseContainer>();
		/// <summary>
		/// Active rows only; a row's index here sets the scroll offset used when it closes.
		/// </summary>
		protected List<DeckBaseContainer> _deckBaseList = new List<DeckBaseContainer>();
		private VerticalLayoutGroup _verticalLayoutGroup;
		private CanvasGroup _canvasGroup;
		private bool _visible;
		/// <summary>
		/// Looked up lazily from the content parent; its top padding and spacing feed the slide
		/// targets.
		/// </summary>
		protected VerticalLayoutGroup _VerticalLayoutGroup
		{
			get
			{
				if (_verticalLayoutGroup == null) { _verticalLayoutGroup = _deckBaseParentTransform.GetComponent<VerticalLayoutGroup>(); }
				return _verticalLayoutGroup;
			}
		}
		private CanvasGroup _CachedCanvasGroup
		{
			get
			{
				if (_canvasGroup == null) { _canvasGroup = GetComponent<CanvasGroup>(); }
				return _canvasGroup;
			}
		}
		private Tweener _showTweener;
		private Tweener _hideTweener;

		/// <summary>
		/// 最後に遷移を指示された <see cref="DeckBaseContainer" />。
		/// </summary>
		private DeckBaseContainer _selectedDeckBaseContainer;

		/// <summary>
		/// Sets alpha and raycast blocking at once, with no tween; Show and Hide set it only when
		/// their fades finish, so the raycast flag keeps its old value until then.
		/// </summary>
		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (_CachedCanvasGroup != null)
				{
					_CachedCanvasGroup.alpha = _visible ? 1f : 0f;
					_CachedCanvasGroup.blocksRaycasts = _visible;
				}
			}
		}

        /// <summary>
        /// Every event starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public virtual event Action<UserDeck> onDeckClicked = (a) => { };

        public virtual event Action<DeckBaseContainer> onDeckDetailClickedBegin = (a) => { };

        public virtual event Action<DeckBaseContainer> onDeckDetailClickedEnd = (a) => { };

        public virtual event Action<CardInfo> onDeckCardClicked = (a) => { };

        public virtual event Action<DeckBaseContainer> onGuardianClicked = (a) => { };

        public virtual event Action<DeckBaseContainer> onResetClicked = (a) => { };

        public virtual event Action<DeckBaseContainer> onRenameClicked = (a) => { };

        public virtual event Action<CardInfo> onDeckCardPositiveFlicked = (a) => { };

        public virtual event Action<CardInfo> onDeckCardNegativeFlicked = (a) => { };

        public event Action<UserDeck> onPublishDeckCodeButtonClicked = (a) => {};

        public virtual event Action onGoToDeckButtonClicked = () => { };

		/// <summary>
		/// 初期化。
		/// </summary>
		public virtual void Initialize()
		{
		}

		/// <summary>
		/// デッキリストを指定して初期化。
		/// </summary>
		public virtual void Initialize(List<UserDeck> userDeckList)
		{
			// The detail card list is initialized before any row is created, because each newly
			// spawned row receives it in its own Initialize.
			Initialize();
			_deckDetailCardContainerList.Initialize();
			_AddDeckBaseContainerList(userDeckList);
		}

		/// <summary>
		/// 可視状態にある全てのデッキを不可視にする。
		/// </summary>
		public virtual void InvisibleAll()
		{
			_InvisibleAll();
		}

		public virtual void Show(Action onAnimationEnd = null)
		{
			CachedGameObject.SetActive(true);

			if (_hideTweener != null)
			{
				// Stops a running fade-out so its completion, which sets Visible to false, cannot
				// land after this fade-in.
				_hideTweener.Kill();
			}
			_showTweener = _CachedCanvasGroup.DOFade(1f, _fadeInDuration)
												.SetDelay(_fadeInDelay)
												.OnComplete(() =>
												{
													Visible = true;
													if (onAnimationEnd != null)
													{
														onAnimationEnd();
													}
												});
		}

		public void ResetScrollPosition()
		{
			// A normalized position of 1 is the top of a vertical ScrollRect.
			_scrollRect.verticalNormalizedPosition = 1f;
		}

		public void Show(List<UserDeck> userDeckList)
		{
			// Adds rows for these decks to any rows already present; it does not clear them first.
			_AddDeckBaseContainerList(userDeckList);
			Show();
		}


		public virtual void Hide(Action onAnimationEnd = null, bool shouldTransitToList = true)
		{
			if (_showTweener != null)
			{
				_showTweener.Kill();
			}
			// 非表示時にすでに展開しているものがあれば、それを折りたたんだ状態に戻す。
			if (shouldTransitToList && _selectedDeckBaseContainer != null && _selectedDeckBaseContainer.CurrentState == DeckBaseContainer.DeckState.Detail)
			{
				Transit(_selectedDeckBaseContainer, DeckBaseContainer.DeckState.List);
			}

			_hideTweener = _CachedCanvasGroup.DOFade(0f, _fadeOutDuration)
											 .SetDelay(_fadeOutDelay)
											 .OnComplete(() =>
											 {
												 Visible = false;
												 if (onAnimationEnd != null)
												 {
													 onAnimationEnd();
												 }
											 });
		}


		/// <summary>
		/// Get deck control.
		/// デッキコントロールの取得。
		/// </summary>
		/// <returns>The deck control.</returns>
		public DeckBaseContainer GetDeckBaseContainer(uint userDeckId)
		{
			// Returns null when no row holds a deck with that ID.
			return _deckBaseList.FirstOrDefault((deckBaseContainer) => deckBaseContainer.GetDeck().ID == userDeckId);
		}

		/// <summary>
		/// Adds the deck control.
		/// デッキコントロールを追加する。
		/// </summary>
		/// <returns>The added deck control.</returns>
		public virtual DeckBaseContainer AddDeckBaseContainer(UserDeck userDeck)
		{
			var deckControl = _CreateDeckBaseContainer(userDeck);
			// New rows go to the end; only UpdateUserDeckDisplayOrder sorts them.
			_deckBaseList.Add(deckControl);
			return deckControl;
		}

		public void UpdateUserDeckDisplayOrder()
		{
			// Most recent LastBattleDateTime first, with ties broken by ascending ID; two decks
			// with the same time and IDs 7 and 3 end up as 3, then 7. DateTime.Parse throws if a
			// stored time cannot be parsed.
			_deckBaseList = _deckBaseList
				.OrderByDescending(container => DateTime.Parse(container.GetDeck().LastBattleDateTime))
				.ThenBy(container => container.GetDeck().ID)
				.ToList();

			for (int i = 0; i < _deckBaseList.Count; i++)
			{
				// Sibling index sets the order in the layout group, so the rows on screen follow
				// the sorted list.
				_deckBaseList[i].CachedTransform.SetSiblingIndex(i);
			}
		}

		public void UpdateDeckBaseContainer(uint targetId, UserDeck userDeck)
		{
			var updatedContainer = GetDeckBaseContainer(targetId);
			// The row is refreshed with EditMode.None, not the DetailReadable mode used when it
			// was created.
			updatedContainer.SetData(userDeck, DeckBaseContainer.EditMode.None, null);

			// Only _deckBaseList is reordered here; sibling indices stay as they are until
			// UpdateUserDeckDisplayOrder runs.
			_deckBaseList = _deckBaseList
				.OrderByDescending(container => DateTime.Parse(container.GetDeck().LastBattleDateTime))
				.ThenBy(container => container.GetDeck().ID)
				.ToList();
		}

        public void OnGoToDeckButtonClicked()
		{
			onGoToDeckButtonClicked();
		}

		/// <summary>
		/// 指定したデッキ以外を不可視にする。
		/// </summary>
		protected virtual void _HideOthers(DeckBaseContainer targetContainer)
		{
			// Hidden rows stay in _deckBaseList, so they still count in the index that sets the
			// offset when a row closes.
			_deckBaseList.Where((deckBaseContainer) => deckBaseContainer != targetContainer).ToList().ForEach((deckBaseContainer) =>
			{
				deckBaseContainer.Visible = false;
			});
		}

		/// <summary>
		/// 全てのデッキを可視にする。
		/// </summary>
		protected virtual void _VisibleAll()
		{
			_deckBaseList.ForEach((deckBaseContainer) =>
			{
				deckBaseContainer.Visible = true;
			});
		}

		/// <summary>
		/// 可視状態にある全てのデッキを不可視にする。
		/// </summary>
		protected virtual void _InvisibleAll()
		{
			_deckBaseList.ForEach((deckBaseContainer) =>
			{
				deckBaseContainer.Visible = false;
			});
		}

		/// <summary>
		/// デッキリストを指定して作成。
		/// </summary>
		protected virtual void _AddDeckBaseContainerList(List<UserDeck> userDeckList)
		{
			// The explanation depends only on the list passed in, not on rows that already exist.
			_noDeckExplainContainer.SetActive(userDeckList.Count == 0);
			for (var i = 0; i < userDeckList.Count; i++)
			{
				UserDeck userDeck = userDeckList[i];
				var deckControl = AddDeckBaseContainer(userDeck);
				// Each row is forced into List state and shown, whatever state a reused row was
				// left in.
				deckControl.Transit(DeckBaseContainer.DeckState.List);
				deckControl.Show();
			}
		}

		public void DeleteDeckBaseContainer(uint userDeckId)
		{
			DeleteDeckBaseContainer(GetDeckBaseContainer(userDeckId));
		}
        
		/// <summary>
		/// Deletes the deck control.
		/// デッキコントロールを削除する。（キャッシュキューに保存）
		/// </summary>
		public virtual void DeleteDeckBaseContainer(DeckBaseContainer deckBaseContainer)
		{
			// Moving the row to last keeps the remaining rows in order, and deactivating it
			// removes it from the layout.
			deckBaseContainer.CachedTransform.SetAsLastSibling();
			deckBaseContainer.CachedGameObject.SetActive(false);
			_deckBaseContainerCacheQueue.Enqueue(deckBaseContainer);
			// The shared detail card list is hidden whenever any row is deleted.
			_deckDetailCardContainerList.Hide();
			_deckBaseList.Remove(deckBaseContainer);
			_noDeckExplainContainer.SetActive(_deckBaseList.Count == 0);
		}

		public void Transit(DeckBaseContainer deckBaseContainer, DeckBaseContainer.DeckState nextState, Action onBeginTransition = null, Action onEndTransition = null)
		{
			// Recorded before any callback runs, so Hide can later collapse this row if it is
			// still in Detail.
			_selectedDeckBaseContainer = deckBaseContainer;

			if (onBeginTransition != null)
			{
				onBeginTransition();
			}
			switch (nextState)
			{
				case DeckBaseContainer.DeckState.List:
					_TransitToList(deckBaseContainer, onEndTransition);
					break;
				case DeckBaseContainer.DeckState.Detail:
					_TransitToDetail(deckBaseContainer, onEndTransition);
					break;
				default:
					throw new NotImplementedException("未定義のDeckStateです: " + nextState);
			}
		}

		protected virtual DeckBaseContainer _CreateDeckBaseContainer(UserDeck userDeck)
		{
			var obj = _GetOrCreateDeckBaseContainer();
			// New and reused rows both start in DetailReadable mode.
			obj.SetData(userDeck, DeckBaseContainer.EditMode.DetailReadable);
			return obj;
		}

		protected virtual DeckBaseContainer _GetOrCreateDeckBaseContainer()
		{
			DeckBaseContainer obj;
			// Handlers are subscribed only when a row is spawned; a reused row already carries
			// them, so dequeuing adds no duplicates.
			if (_deckBaseContainerCacheQueue.Count == 0)
			{
				obj = CommonUITools.SpawnPrefab<DeckBaseContainer>(_deckBaseContainerPrefab, _deckBaseParentTransform);
				obj.onFrameSelected += _OnFrameSelected;
				obj.onDeckDetailClicked += _OnDeckDetailClicked;
				obj.onDeckCardClicked += _OnDeckCardClicked;
				obj.onDeckCardPositiveFlicked += _OnDeckCardPositiveFlicked;
				obj.onDeckCardNegativeFlicked += _OnDeckCardNegativeFlicked;
				obj.onGuardianClicked += _OnGuardianClicked;
				obj.onResetClicked += _OnResetClicked;
				obj.onRenameClicked += _OnRenameClicked;
				obj.onPublishDeckCodeButtonClicked += _OnPublishDeckCodeButtonClicked;
				obj.Initialize(_deckDetailCardContainerList);
			}
			else
			{
				obj = _deckBaseContainerCacheQueue.Dequeue();
			}
			obj.CachedGameObject.SetActive(true);
			obj.Visible = true;
			// Runs after activation for both spawned and reused rows.
			obj.InitializeState();
			return obj;
		}

		protected void _OnFrameSelected(DeckBaseContainer selectedDeckBaseContainer)
		{
			onDeckClicked(selectedDeckBaseContainer.GetDeck());
		}

		protected void _OnDeckCardClicked(CardInfo cardInfo)
		{
			onDeckCardClicked(cardInfo);
		}

		private void _OnRenameClicked(DeckBaseContainer deckBaseContainer)
		{
			onRenameClicked(deckBaseContainer);
		}

		private void _OnPublishDeckCodeButtonClicked(UserDeck userDeck)
		{
			onPublishDeckCodeButtonClicked(userDeck);
		}

		private void _OnGuardianClicked(DeckBaseContainer deckBaseContainer)
		{
			onGuardianClicked(deckBaseContainer);
		}

		private void _OnResetClicked(DeckBaseContainer deckBaseContainer)
		{
			onResetClicked(deckBaseContainer);
		}

		private void _OnDeckCardPositiveFlicked(CardInfo cardInfo)
		{
			onDeckCardPositiveFlicked(cardInfo);
		}

		private void _OnDeckCardNegativeFlicked(CardInfo cardInfo)
		{
			onDeckCardNegativeFlicked(cardInfo);
		}
		
		protected virtual void _OnDeckDetailClicked(DeckBaseContainer selectedDeckBaseContainer)
		{
			// Acts as a toggle: a List row opens and a Detail row closes. Both paths raise the
			// begin event at once, then raise the end event and clear the touch guard when the
			// transition completes.
			switch (selectedDeckBaseContainer.CurrentState)
			{
				case DeckBaseContainer.DeckState.List:
					Transit(selectedDeckBaseContainer, DeckBaseContainer.DeckState.Detail, 
						() => { onDeckDetailClickedBegin(selectedDeckBaseContainer); }, 
						() => {
									onDeckDetailClickedEnd(selectedDeckBaseContainer);
									GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
								});
					break;
				case DeckBaseContainer.DeckState.Detail:
					Transit(selectedDeckBaseContainer, DeckBaseContainer.DeckState.List, 
						() => { onDeckDetailClickedBegin(selectedDeckBaseContainer); },
						() => {
									onDeckDetailClickedEnd(selectedDeckBaseContainer);
									GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
								});
					break;
				default:
					throw new NotImplementedException("未定義のDeckStateです: " + selectedDeckBaseContainer.CurrentState);
			}
		}

		protected virtual void _TransitToDetail(DeckBaseContainer selectedDeckBaseContainer, Action onTransitionEnd = null)
		{
			_HideOthers(selectedDeckBaseContainer); // 画面の見栄えのため、他の要素は不可視にする

			var deckBaseParentRectTransform = _deckBaseParentTransform as RectTransform;
			var selectedDeckBaseRectTransform = selectedDeckBaseContainer.transform as RectTransform;

			_lastScrollPosition = deckBaseParentRectTransform.anchoredPosition;
			// Scrolling, the scrollbar, the scroll collider and the explanation stay off while a
			// row is open; _TransitToList turns them back on when its slide completes.
			_scrollRect.enabled = false;
			_scrollBar.gameObject.SetActive(false);
			_SetScrollColliderEnabled(false);
			_noDeckExplainContainer.SetActive(false);
			Sequence sequence = DOTween.Sequence();
			// Moves the row's top to the content top: a row at anchored y -430 with top padding 10
			// gives 420, plus the default 20 offset, for a target of 440.
			sequence.Append(deckBaseParentRectTransform.DOAnchorPos(new Vector2(0, -selectedDeckBaseRectTransform.anchoredPosition.y - _VerticalLayoutGroup.padding.top) + _parentLocalPositionDiffForDetail, _openSlideDuration).SetEase(Ease.InOutSine));
			sequence.InsertCallback(_openDeckDelay, delegate
			{
				// onTransitionEnd follows the row's own transition, not the end of the slide.
				selectedDeckBaseContainer.Transit(DeckBaseContainer.DeckState.Detail, delegate
				{
					if (onTransitionEnd != null)
					{
						onTransitionEnd();
					}
				});
			});
		}

		protected virtual void _TransitToList(DeckBaseContainer selectedDeckBaseContainer, Action onTransitionEnd = null)
		{
			var deckBaseParentRectTransform = _deckBaseParentTransform as RectTransform;
			var deckBaseGrandParentRectTransform = _deckBaseParentTransform.parent as RectTransform;

			Action onDeckBaseContainerTrainsitionEnd = () =>
			{
				// Content height minus viewport height, which is how far the content can scroll;
				// when it is 0 or less, the offset stays 0.
				float normalHeight = deckBaseParentRectTransform.sizeDelta.y - deckBaseGrandParentRectTransform.rect.height;
				float offsetY = 0;

				if (normalHeight > 0 && selectedDeckBaseContainer != null)
				{
					int selectedDeckBaseContainerIndex = _deckBaseList.FindIndex(deckBaseContainer => deckBaseContainer == selectedDeckBaseContainer);
					// Row pitch times index: with height 100, spacing 10 and index 3 this gives
					// 330, which is cut to 250 if normalHeight is 250.
					offsetY = (selectedDeckBaseContainer.InitialMinHeight + _VerticalLayoutGroup.spacing) * selectedDeckBaseContainerIndex;

					if (offsetY > normalHeight)
					{
						offsetY = normalHeight;
					}
				}

				var targetPosition = new Vector2(deckBaseParentRectTransform.anchoredPosition.x, offsetY);
				// Scrolling is restored and onTransitionEnd is called only after this slide
				// completes.
				deckBaseParentRectTransform.DOAnchorPos(targetPosition, _closeSlideDuration)
					.OnComplete(() =>
						{
							_scrollRect.enabled = true;
							_scrollBar.gameObject.SetActive(true);
							_SetScrollColliderEnabled(true);
							_noDeckExplainContainer.SetActive(_deckBaseList.Count == 0);
							if (onTransitionEnd != null)
							{
								onTransitionEnd();
							}
						});
			};

			// With no row given, all rows are shown and the slide starts at once.
			if (selectedDeckBaseContainer == null)
			{
				_VisibleAll();
				onDeckBaseContainerTrainsitionEnd();
				return;
			}

			// Otherwise the other rows reappear only after this row has finished collapsing.
			selectedDeckBaseContainer.Transit(DeckBaseContainer.DeckState.List, () =>
			{
				_VisibleAll();
				onDeckBaseContainerTrainsitionEnd();
			});
		}

		protected void _SetScrollColliderEnabled(bool isActive)
		{
			_scrollColliderImage.enabled = isActive;
		}
	}
}
