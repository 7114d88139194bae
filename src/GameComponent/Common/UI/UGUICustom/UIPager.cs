/*
 * Tracks the current page of a paged view and turns next/previous button clicks and horizontal
 * swipes into page moves. Initialize subscribes the buttons and appends the indicator and
 * button-visibility updates to onPageMoveStartCallback. InitializeView then sets the page count,
 * resets the index to the undefined marker and moves to the initial page. Every move goes through
 * GotoPageByIndex, which clamps and checks the index, invokes the callback with the old and new
 * index, and plays a swipe sound on every move but the first. The indicator is either one toggle
 * per page under a container or an "n/total" text.
 */
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.Sound;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI.UGUICustom
{
	public class UIPager : GameBehaviour, IDragHandler, IBeginDragHandler
	{
		/**
		 * NOTE:
		 * 本クラスはページネーションの管理を行うクラスです。
		 * NextButton/PrevButtonはクラスが持つ参照をアサインする口がありますが、
		 *   RecycleListやScrollRectのようなページネーション用のコンポーネントは引数に渡すようになっています。
		 */

		private enum PaginationSign
		{
			None,
			Bullet,
			Num
		}
		[SerializeField]
		private PaginationSign _paginationSign = PaginationSign.Bullet;

		[SerializeField]
		private Button _nextButton;

		[SerializeField]
		private Button _prevButton;

		[SerializeField]
		private Transform _pagenationContainer;

		[SerializeField]
		private GameObject _pagenationIcon;

		[SerializeField]
		private Text _pageNumText;

		// 生成済みのページネーションアイコン
		private List<GameObject> _cachedPagenationIcon = new List<GameObject>();

		// スワイプ距離の閾値
		[SerializeField]
		private float _swipeThresholdDistance = 50.0f;

		/// <summary>
		/// スワイプが成立する時間閾値
		/// </summary>
		[SerializeField]
		private float _swipeThresholdTime = 0.4f;

		// 総ページ数
		public int TotalPageNum { get; private set; }

		// 現在のページ
		public int CurrentPageIndex { get; private set; }

		// 未初期化
		private const int _UNDEFINED_PAGE_INDEX = -1;

		// ページ遷移開始直後に呼ばれる
		// NOTE:swaipやボタンからページ遷移したとき、ページ遷移アニメーションの開始直後に必ず呼ばれるので
		//      ページ遷移に伴う演出制御はここに書く
		public System.Action<int, int, bool> onPageMoveStartCallback = (prevPageIndex, nextPageIndex, isInitialization) => {};

		/// <summary>
		/// Each call adds another button subscription and another pair of callbacks, so one click
		/// would then move more than one page.
		/// </summary>
		public void Initialize()
		{
			// ボタンにイベントハンドラーをセット
			if (_nextButton)
			{
				_nextButton.OnClickAsObservable().Subscribe(_ =>
				{
					this.GotoNextPage ();
					GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
				});
			}

			if (_prevButton)	
			{
				_prevButton.OnClickAsObservable().Subscribe(_ => 
				{
					this.GotoPreviousPage ();
					GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty);
				});
			}

			// ページネーション見た目処理を登録する
			onPageMoveStartCallback += (prevPageIndex, nextPageIndex, isInitialization) =>
			{
				_ChangePageInfo();
			};

			// ボタンの表示/非表示切り替え
			onPageMoveStartCallback += (prevPageIndex, nextPageIndex, isInitialization) =>
			{
				_CheckNextPrevButtons();
			};
		}

		/// <summary>
		/// ページ内容を描画する前に呼び出してページネーション表示を初期化する
		/// </summary>
		/// <remarks>
		/// GameBehaviour#Start() で呼び出すのではなくユーザーにタイミングをコントロールさせる
		/// </remarks>
		public void InitializeView(int totalPageNum, int initialPageIndex = 0)
		{
			// The undefined index makes the next move count as initialization. Index 0 passes
			// _CanGotoPage, the callback gets true, and no sound plays. With totalPageNum 0, index
			// 0 is clamped to -1, which equals the current index and is refused, so
			// CurrentPageIndex stays -1.
			TotalPageNum = totalPageNum;
			// 未初期化
			CurrentPageIndex = _UNDEFINED_PAGE_INDEX;

			// 初期ページ番号の調整
			this.GotoPageByIndex(initialPageIndex);

			// 初期ページの設定でボタンの表示/非表示が切り替わらず、片方が表示されたままになることがあるので
			// ここでも呼んでおく
			_CheckNextPrevButtons();

			// ページネーション表示を初期化
			_InitializePaginationSign();
		}

		/// <summary>
		/// Holds the press position, not where dragging began, so movement before the drag
		/// threshold also counts toward the swipe distance.
		/// </summary>
		private Vector2 _startPosition;

		// ドラッグしてた時間
		private float _draggingTime;

		// Swipeしたかどうか
		private bool _hasSwiped;

		public void OnBeginDrag(PointerEventData eventData)
		{
			_startPosition = eventData.pressPosition;
			_draggingTime = 0.0f;
			_hasSwiped = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			//  drag開始してからの経過時間を更新
			_draggingTime += UnityEngine.Time.deltaTime;

			// Drag時間が規定閾値を過ぎている場合はスワイプではないのでリターンさせる
			if (_draggingTime > _swipeThresholdTime)
			{
				// Time is summed from deltaTime once per drag event, so frames in which the
				// pointer does not move are not counted.
				return;
			}

			// 一回でもswipeしていた場合何もせず戻る
			if (_hasSwiped)
			{
				return;
			}

			// スワイプ距離を計測
			float distance = _startPosition.x - eventData.position.x;

			// フリック量が閾値に達していない場合はreturnさせる
			if (System.Math.Abs(distance) < _swipeThresholdDistance)
			{
				return;
			}

			// Distance is start x minus current x. Example: moving from x 300 to 240 gives 60,
			// which meets a threshold of 50 and goes to the next page. Dragging right goes back a
			// page instead.
			if (distance > 0)
			{
				// 右へ移動
				GotoNextPage();
			}
			else
			{
				// 左へ移動
				GotoPreviousPage();
			}

			_hasSwiped = true;
		}

		/// <summary>
		/// 次のページに遷移する
		/// </summary>
		public void GotoNextPage()
		{
			GotoPageByIndex(CurrentPageIndex + 1);
		}

		/// <summary>
		/// 前のページに戻る
		/// </summary>
		public void GotoPreviousPage()
		{
			GotoPageByIndex(CurrentPageIndex - 1);
		}

		/// <summary>
		/// 番号が一致する場所に遷移する
		/// </summary>
		public void GotoPageByIndex(int pageIndex)
		{
			// ページ番号が最終ページ番号以下になるように調整
			pageIndex = System.Math.Min(pageIndex, TotalPageNum - 1);

			// Clamping only caps the top. From the last of 5 pages (index 4), index 5 becomes 4,
			// equals the current index and is refused. A negative index fails the range check.
			if (!_CanGotoPage(pageIndex))
			{
				return;
			}

			// ページネーション見た目処理
			int prevPageIndex = CurrentPageIndex;
			CurrentPageIndex = pageIndex;
			onPageMoveStartCallback(prevPageIndex, CurrentPageIndex, (prevPageIndex == _UNDEFINED_PAGE_INDEX) ? true : false);

			// SE再生：初期化以外の場合
			if (prevPageIndex != _UNDEFINED_PAGE_INDEX)
			{
				TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(
					GameAudioManager.BankType.SE_Bundle,
					"cmn_swipe_1",
					false,
					null);
			}
		}

		// ページをめくることが可能かどうか
		private bool _CanGotoPage(int pageIndex)
		{
			// 現在がページと同じ場所かページ番号が不適切だったら遷移させない
			if (CurrentPageIndex == pageIndex)	
			{
				return false;
			}

			return pageIndex >= 0 && pageIndex < TotalPageNum; 
		}

		// 見た目の初期化
		private void _InitializePaginationSign()
		{
			// This runs after the first move in InitializeView. On the first call the bullets are
			// spawned only here, after the callback's toggle update has already run against fewer
			// children, so the toggles are set again once all icons exist.
			switch (this._paginationSign)
			{
				case PaginationSign.Bullet:
					this._DistributeBulletsInfo();
					this._ChangeBulletsInfo(this.CurrentPageIndex);
					break;
				case PaginationSign.Num:
					this._ChangePageNumInfo(this.CurrentPageIndex);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 下部に並ぶ小丸を必要枚数撒く
		/// </summary>
		private void _DistributeBulletsInfo()
		{
			if (this._pagenationContainer == null)	
			{
				return;
			}

			// 1枚もしくは0枚の場合、非表示にして終了
			if (TotalPageNum <= 1)	
			{
				// コンテナ内非表示
				foreach (GameObject icon in _cachedPagenationIcon)
				{
					// Icons are only hidden, never destroyed, and are reused when a later
					// InitializeView has more pages.
					icon.SetActive(false);
				}
				return;
			}

			// キャッシュを見て、不足してたら補充する
			if (TotalPageNum > _cachedPagenationIcon.Count)
			{
				// 補充
				int iconNum = TotalPageNum - _cachedPagenationIcon.Count;
				for (int i = 0; i < iconNum; i++)
				{
					_cachedPagenationIcon.Add(CommonUITools.SpawnPrefab(_pagenationIcon, _pagenationContainer));
				}
			}

			// 必要枚数だけ表示する
			for (int i = 0; i < _cachedPagenationIcon.Count; i++)
			{
				_cachedPagenationIcon[i].SetActive(i < TotalPageNum);
			}
		}

		// 画面下部の小丸をチェンジする
		private void _ChangeBulletsInfo(int currentPageIndex)
		{
			if (this._pagenationContainer != null)	
			{
				// Toggles are matched to pages by child position in the container, hidden children
				// included, so this relies on the spawned icons being its children in order.
				for (int i = 0; i < _pagenationContainer.childCount; i++)	
				{
					Toggle toggle = this._GetToggle(i);
					if (toggle != null)	
					{
						// isOn
						toggle.isOn = (currentPageIndex == i) ? true : false;
					}
				}
			}
		}

		/// <summary>
		/// Shows a 1-based page over the total, for example index 2 of 5 as "3/5". The Min keeps
		/// the shown page from going past the total.
		/// </summary>
		private void _ChangePageNumInfo(int currentPageIndex)
		{
			// ページ番号の変更(テキストが無かったら何もしない)
			if (this._pageNumText != null)	
			{
				// 0始まりなので加算する
				// NOTE: 初期化時に ページ数 + 1 になる問題に対応
				this._pageNumText.text = string.Format("{0}/{1}", System.Math.Min( currentPageIndex + 1, this.TotalPageNum), this.TotalPageNum);
			}
		}

		private void _CheckNextPrevButtons()
		{
			// どちらかが無ければ返す
			if (!this._nextButton || !this._prevButton)	
			{
				return;
			}

			// チェック
			this._nextButton.gameObject.SetActive(this.CurrentPageIndex < this.TotalPageNum-1);
			this._prevButton.gameObject.SetActive(this.CurrentPageIndex > 0);
		}

		/// <summary>
		/// ページネーション表示を更新する
		/// </summary>
		private void _ChangePageInfo()
		{
			switch (this._paginationSign)
			{
				case PaginationSign.Bullet:
					this._ChangeBulletsInfo(this.CurrentPageIndex);
					break;
				case PaginationSign.Num:
					this._ChangePageNumInfo(this.CurrentPageIndex);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// ヒエラルキー上にあるToggleを探して返す
		/// </summary>
		/// <returns>The toggle.</returns>
		/// <param name="pageIndex">Page index.</param>
		private Toggle _GetToggle(int pageIndex)
		{
			if (this._pagenationContainer != null && pageIndex >= 0 && pageIndex < this._pagenationContainer.childCount)
			{
				Transform childObject = this._pagenationContainer.GetChild(pageIndex);
				if (childObject != null)
				{
					return childObject.GetComponent<Toggle>();
				}
			}
			return null;
		}
	}
}
