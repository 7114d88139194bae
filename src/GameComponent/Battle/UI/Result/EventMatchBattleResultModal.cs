/*
 * Shows the event-match battle result. Show fills texts and images from the models, picks the
 * layout for the event type, and starts both the window open animation and the rank container's
 * Start animation. Each of these animations calls _Next. The state machine in _Next and _NextTo
 * starts the ranking-number count on the second call and publishes the ready-to-end signal once
 * that count reports back. ShowConfirm then reveals the confirm area and, except on the final loss
 * of a three-times-lose-end event, binds the back key to ClickNoButton. Button clicks leave
 * through onYesButtonClicked and onNoButtonClicked.
 */
using UnityEngine;
using System;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library.Animation;
using Mana.Resource;
using UnityEngine.UI;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.EventMatch;
using Mana.GameComponent.Common.UI;
using Mana.Framework.GameComponent;
using Mana.Model;
using DG.Tweening;
using UniRx;

namespace Mana.GameComponent.Battle.UI.Result
{
	/// <summary>
	/// イベント戦専用のダイアログ
	/// </summary>
	public class EventMatchBattleResultModal : AbstractBattleResultModal
	{
		[SerializeField]
		private RawImage _imgTitle;

		[SerializeField]
		private TextLocalization _eventNameText;
		
		[SerializeField]
		private TextLocalization _rankNameText;
		
		[SerializeField]
		private Text _winPointText;
		
		[SerializeField]
		private GameObject _bonusTextContainer;

		[SerializeField]
		private Text _bonusPointText;
		
		[SerializeField]
		private Text _totalPointText;

		[SerializeField]
		private TextLocalization _winLoseNumText;

		[SerializeField]
		private RankingNumContainer _rankingNumContainer;

		[SerializeField]
		private RankingNumContainer _rankingNumContainerForTripleElimination;

		[SerializeField]
		private Image _rankUpArrowImage;
		
		[SerializeField]
		private Image _rankDownArrowImage;
		
		[SerializeField]
		private AnimatorHandler _eventResultContainerAnimatorHandler;
		
		[SerializeField]
		private AnimatorHandler _eventResultRankContainerAnimatorHandler;

		[SerializeField]
		private GameObject _confirmArea;

		[SerializeField]
		private GameObject _eventResultContainerGameObject;

		[SerializeField]
		private GameObject _eventResultContainerGameObjectForThreeTimesLoseEnd;

		[SerializeField]
		private Text _winNumForThreeTimesLoseEnd;

		/// <summary>
		/// One icon per loss. _SyncResultData activates entries 0 to LoseNum-1, so the array needs
		/// at least as many entries as LoseNum can reach.
		/// </summary>
		[SerializeField]
		private GameObject[] _loseNumIconForThreeTimesLoseEnd;
		
		[SerializeField]
		private Text _maxWinNumForThreeTimesLoseEnd;
		
		[SerializeField]
		private AnimatorHandler _eventResultContainerAnimatorHandlerForThreeTimesLoseEnd;
		
		[SerializeField]
		private AnimatorHandler _eventResultRankContainerAnimatorHandlerForThreeTimesLoseEnd;

		private enum _Trigger
		{
			Open,
			RankingUp,
			RankingDown,
		}

		private enum _State
		{
			Init,
			Opening,
			ChangeRankingNum,
			EndResult,
		}

		[SerializeField]
		private GameObject _yesButtonForForThreeTimesLoseEnd;

		[SerializeField]
		private GameObject _noButtonForForThreeTimesLoseEnd;

		[SerializeField]
		private GameObject _confirmButtonForForThreeTimesLoseEnd;

		[SerializeField]
		private Text _confirmTextForForThreeTimesLoseEnd;

		[SerializeField]
		private GameObject _confirmAreaForTripleElimination;

		[SerializeField]
		private GameObject _bestScoreObject;

		/// <summary>
		/// When a three-times-lose-end user has exactly this many losses, ShowConfirm shows the
		/// single confirm button instead of yes and no.
		/// </summary>
		private static readonly int RESET_NUM_FOR_THREE_TIMES_LOSE_END_EVENT = 3;

		/// <summary>
		/// Stored by Show for ShowConfirm and keeps whatever Show received, even null. Only the
		/// call into _SyncResultData swaps a null model for the debug model.
		/// </summary>
		private UserEventMatchModel _userEventMatchModel;
		
		private EventMatchModel _eventMatchModel;

		/// <summary>
		/// Set in Show: _confirmArea for NORMAL events and the triple-elimination area for every
		/// other type. Show hides it and only ShowConfirm turns it back on.
		/// </summary>
		private GameObject _targetConfirmArea;

		/// <summary>
		/// Both events start with empty handlers, so the click methods can invoke them without a
		/// null check.
		/// </summary>
		public event Action onYesButtonClicked = () => { };
		public event Action onNoButtonClicked = () => { };

		/// <summary>
		/// A smaller number is a better ranking: _ShowArrow treats a next number below the previous
		/// one as a rise, e.g. 99 to 63.
		/// </summary>
		private int _previousRankingNum;

		private int _nextRankingNum;

		/// <summary>
		/// Chosen in _SyncResultData by the same NORMAL test as the confirm area. It first shows
		/// the previous number and is later counted to the next one by _ChangeRankingNum.
		/// </summary>
		private RankingNumContainer _targetRankingNumContainer;

		/// <summary>
		/// Only _Next changes this and Show never resets it, so the sequence starts from Init on
		/// the first Show or after a call made from EndResult.
		/// </summary>
		private _State _state = _State.Init;

		public DebugPattern Pattern;

		/// <summary>
		/// 結果
		/// </summary>
		/// <param name="isWon"></param>
		/// <param name="userEventMatchModel">EVENT_MATCH画面からEVENT_MATCHに遷移していた場合は非null. ホームやUTからEVENT_MATCHに遷移した場合はnull.</param>
		/// <param name="eventMatchModel"></param>
		/// <param name="leagueName"></param>
		/// <param name="nextRankNum"></param>
		/// <param name="previousRankNum"></param>
		/// <param name="winPoint"></param>
		/// <param name="bonusPoint"></param>
		public void Show(
			bool isWon,
			UserEventMatchModel userEventMatchModel,
		    EventMatchModel eventMatchModel,
			string leagueName,
		    int nextRankNum,
		    int previousRankNum,
		    int winPoint,
			int bonusPoint)
		{
			_userEventMatchModel = userEventMatchModel;
			_eventMatchModel = eventMatchModel;

			if (eventMatchModel.EventMatchType == EventMatchType.NORMAL)
			{
				_targetConfirmArea = _confirmArea;
			}
			else
			{
				_targetConfirmArea = _confirmAreaForTripleElimination;
			}
			_targetConfirmArea.SetActive(false);

			base.Show();

			// The texture name is built from the event ID, e.g. ID 70001 gives
			// obj_letter_title_70001.png.
			var titleImageFileName = string.Format("obj_letter_title_{0}.png", eventMatchModel.ID);
			_imgTitle.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.EventMatch, titleImageFileName);

			// The bonus row is visible only when the event enables bonus stars.
			_bonusTextContainer.SetActive(eventMatchModel.EnabledBonusStar);

			//アニメーション無し
			_SyncResultData(
				isWon,
				eventMatchModel,
				// userEventMatchModel が null なのは、ホームやUTからバトル画面に遷移してきた時.
				userEventMatchModel ?? _GetDebugModel(),
			    eventMatchModel.EventName,
			    leagueName,
			    nextRankNum,
			    previousRankNum,
			    winPoint,
				bonusPoint);
			// Both calls read the ranking numbers and the event model set just above, so they must
			// run after _SyncResultData.
			_ShowArrow(isWon);
			_ShowInitResult();

			// When the open animation ends, _Next is called. It also runs after the "Start"
			// animation in _ShowInitResult; the ranking change waits for both.
			_windowAnimatorHandler.PlayWithNext(_Trigger.Open.ToString(), this._Next);
		}

		/// <summary>
		/// モデル等、データ関係の同期
		/// </summary>
		/// <param name="isWon"></param>
		/// <param name="userEventMatch"></param>
		/// <param name="eventMatchModel"></param>
		/// <param name="eventName"></param>
		/// <param name="leagueName"></param>
		/// <param name="nextRankNum"></param>
		/// <param name="previousRankNum"></param>
		/// <param name="winPoint"></param>
		/// <param name="bonusPoint"></param>
		private void _SyncResultData(
			bool isWon,
			EventMatchModel eventMatchModel,
			UserEventMatchModel userEventMatch,
		    string eventName,
		    string leagueName,
		    int nextRankNum,
		    int previousRankNum,
			int winPoint,
			int bonusPoint)
		{
			//ローカル変数に保持
			this._nextRankingNum = nextRankNum;

			this._previousRankingNum = previousRankNum;
			
			//イベント詳細等のデータ変更
			this._eventNameText.SetValue(eventName);
			this._rankNameText.SetValue(leagueName);
			// The container choice uses a NORMAL versus other test, while the layout below
			// switches only on THREE_TIMES_LOSE_END.
			if (eventMatchModel.EventMatchType == EventMatchType.NORMAL)
			{
				_targetRankingNumContainer = this._rankingNumContainer;
			}
			else
			{
				_targetRankingNumContainer = this._rankingNumContainerForTripleElimination;
			}
			// The display starts at the previous number; the count to the next number happens
			// later in _ChangeRankingNum.
			_targetRankingNumContainer.DeployRankingNum(this._previousRankingNum);

			if (eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END)
			{
				this._eventResultContainerGameObject.SetActive(false);
				this._eventResultContainerGameObjectForThreeTimesLoseEnd.SetActive(true);

				// Shown only when Point is positive and equals WinNum, e.g. Point 5 with WinNum 5.
				// Nothing here hides it, so otherwise it keeps its scene state.
				if (userEventMatch.Point > 0 && userEventMatch.Point == userEventMatch.WinNum)
				{
					this._bestScoreObject.SetActive(true);
				}
				this._winNumForThreeTimesLoseEnd.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS"
				                                                                                            , userEventMatch.WinNum.ToString());
				// Turns on one icon per loss in order; icons past LoseNum are left as they are.
				for (var i = 0; i < userEventMatch.LoseNum; i++)
				{
					this._loseNumIconForThreeTimesLoseEnd[i].SetActive(true);
				}
				// The maximum uses the same win/loss text key as the win count, but fills it with
				// Point instead of WinNum.
				this._maxWinNumForThreeTimesLoseEnd.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RECORD_DUEL_WIN_LOSS"
				                                                                                            , userEventMatch.Point.ToString());

				this._targetRankingNumContainer.DeployRankingNum(this._previousRankingNum);
			}
			else
			{
				this._eventResultContainerGameObject.SetActive(true);
				this._eventResultContainerGameObjectForThreeTimesLoseEnd.SetActive(false);

				// Win, bonus and total share the point-suffix key. The total comes from the user
				// model's Point, not from winPoint plus bonusPoint.
				var pointFormat = "COMMON_RECORD_POINT_SUFFIX";
				this._winPointText.text = GameSingleton<LocalizationManager>.Instance.GetText(pointFormat, winPoint.ToString());
				this._bonusPointText.text = GameSingleton<LocalizationManager>.Instance.GetText(pointFormat, bonusPoint.ToString());
				this._totalPointText.text = GameSingleton<LocalizationManager>.Instance.GetText(pointFormat, userEventMatch.Point.ToString());
				this._winLoseNumText.SetValue(userEventMatch.WinNum.ToString(), userEventMatch.LoseNum.ToString());		
			}
		}

		/// <summary>
		/// 矢印表記表示
		/// </summary>
		/// <param name="isWon"></param>
		private void _ShowArrow(bool isWon)
		{
			AnimatorHandler resultContainerAnimatorHandler;
			// The handler is picked by the three-times-lose-end test, unlike the NORMAL test Show
			// uses for the confirm area.
			if (!_IsThreeTimesLoseEndEvent())
			{
				resultContainerAnimatorHandler = this._eventResultContainerAnimatorHandler;
			}
			else
			{
				resultContainerAnimatorHandler = this._eventResultContainerAnimatorHandlerForThreeTimesLoseEnd;
			}
			// Example: previous 99 and next 63 gives the up arrow and the RankingUp trigger.
			if (this._nextRankingNum < this._previousRankingNum)
			{
				this._rankUpArrowImage.gameObject.SetActive(true);
				this._rankDownArrowImage.gameObject.SetActive(false);
				
				resultContainerAnimatorHandler.Play(_Trigger.RankingUp.ToString());
			}
			else if (this._nextRankingNum > this._previousRankingNum)
			{
				this._rankUpArrowImage.gameObject.SetActive(false);
				this._rankDownArrowImage.gameObject.SetActive(true);
				
				resultContainerAnimatorHandler.Play(_Trigger.RankingDown.ToString());
			}
			else
			{
				// Equal numbers hide both arrows and play no trigger on the result container.
				this._rankUpArrowImage.gameObject.SetActive(false);
				this._rankDownArrowImage.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 現在のランキング番号表示
		/// </summary>
		private void _ShowInitResult()
		{
			AnimatorHandler resultRankContainerAnimatorHandler;
			if (!_IsThreeTimesLoseEndEvent())
			{
				resultRankContainerAnimatorHandler = this._eventResultRankContainerAnimatorHandler;
			}
			else
			{
				// The three-times-lose-end branch uses its own rank container handler.
				resultRankContainerAnimatorHandler = this._eventResultRankContainerAnimatorHandlerForThreeTimesLoseEnd;
			}
			// The object is activated before Play, and the completion callback supplies one of the
			// two _Next calls that must happen before the ranking count starts.
			resultRankContainerAnimatorHandler.CachedGameObject.SetActive(true);
			resultRankContainerAnimatorHandler.Play("Start", () =>
			{
				this._Next();
			});
		}

		/// <summary>
		/// ランキング番号の変更
		/// </summary>
		private void _ChangeRankingNum()
		{
			// Passing _Next makes the end of the count move the state to EndResult, which
			// publishes the ready-to-end signal.
			_targetRankingNumContainer.ChangeRankingNum(_nextRankingNum, _previousRankingNum, _Next);
		}

		public override void ShowConfirm()
		{
			// Reads both models stored by Show, so Show must run first.
			if (_eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END
			    && _userEventMatchModel.LoseNum == RESET_NUM_FOR_THREE_TIMES_LOSE_END_EVENT)
			{
				// Final-loss layout: only the confirm button with the landing-back text. This
				// branch registers no back key, leaves the touch guard alone and plays no sound.
				this._yesButtonForForThreeTimesLoseEnd.SetActive(false);
				this._noButtonForForThreeTimesLoseEnd.SetActive(false);

				this._confirmButtonForForThreeTimesLoseEnd.SetActive(true);
				this._confirmTextForForThreeTimesLoseEnd.text
					= GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_RESULT_EVENT_MATCH_LANDING_BACK");
			}
			else
			{
				//ロールバック出来る状態でもないので、とりあえずBackKeyManagerが消えるまで遷移できなくします
				this._backKeySeq = GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(this.ClickNoButton);
				GameSingleton<TouchGuardManager>.Instance.Clear(string.Empty); // 演出を挟むので、いつでも押せないように戻す。
				// This branch writes the three-times-lose-end confirm text for every event type,
				// including NORMAL.
				this._confirmTextForForThreeTimesLoseEnd.text
					= GameSingleton<LocalizationManager>.Instance.GetText("BATTLE_SCENE_RESULT_EVENT_MATCH_CONFIRM");

				TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE(
					GameAudioManager.BankType.SE_Common,
					"af_btl_result_tapnext",
					false);
			}
			// Runs in both branches, revealing whichever area Show chose.
			this._targetConfirmArea.SetActive(true);
		}

		private void _Next()
		{
			// The order is Init, then Opening, then ChangeRankingNum, then EndResult. The open and
			// start animations each make one of the first two steps. One more call from EndResult
			// resets the state to Init without running any step.
			var oldState = this._state;
			switch (this._state)
			{
				case _State.Init:
					this._state = _State.Opening;
					break;
				case _State.Opening:
					this._state = _State.ChangeRankingNum;
					break;
				case _State.ChangeRankingNum:
					this._state = _State.EndResult;
					break;
				default:
					this._state = _State.Init;
					break;
			}

			//Resultの画面挙動は_state内に持ち、Nextでは変更があったらNextToを呼ぶように
			if (oldState != this._state)
			{
				this._NextTo(this._state);
			}
		}

		private void _NextTo(_State nextState)
		{
			// Init and Opening need no action. ChangeRankingNum starts the count, and EndResult
			// publishes on the base class's ready subject.
			switch (nextState)
			{
				case _State.ChangeRankingNum:
					this._ChangeRankingNum();
					break;
				case _State.EndResult:
					this._onReadyToResultEndSubject.OnNext(Unit.Default);
					break;
				default:
					break;
			}
		}

		public void ClickYesButton()
		{
			onYesButtonClicked();
		}

		public void ClickNoButton()
		{
			// Drops the back-key entry ShowConfirm registered, then raises onNoButtonClicked.
			GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			onNoButtonClicked();
		}

		/// <summary>
		/// The Conditional attributes remove calls to this method unless DEBUG or
		/// DEBUG_MENU_ENABLED is defined. The three patterns give a next number greater than, equal
		/// to and smaller than the previous one, i.e. down, none and up in _ShowArrow.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		[System.Diagnostics.Conditional("DEBUG")]
		private void _InitForDebug(DebugPattern debugPattern)
		{
			switch (debugPattern)
			{
				case DebugPattern.RankingNumDown:
					this._previousRankingNum = 343;
					this._nextRankingNum = 1017;
					break;
				case DebugPattern.RankingNumNone:
					this._previousRankingNum = 777;
					this._nextRankingNum = 777;
					break;
				case DebugPattern.RankingNumUp:
					this._previousRankingNum = 882;
					this._nextRankingNum = 871;
					break;
				default:
					break;
			}
		}

		private bool _IsThreeTimesLoseEndEvent()
		{
			return _eventMatchModel.EventMatchType == EventMatchType.THREE_TIMES_LOSE_END;
		}

		[System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		[System.Diagnostics.Conditional("DEBUG")]
		public void DebugShowUp() 
		{
			// Arguments in Show order are league "foo", next 63, previous 99, win 1 and bonus 8,
			// so 63 < 99 shows the up arrow. The null user model sends _GetDebugModel into
			// _SyncResultData.
			this.Show(
				true,
				null,
				new EventMatchModel(70001, 
				                    0,
				                    0, 
				                    true, 
				                    true, 
				                    EventMatchType.NORMAL, 
				                    "hoge", 
				                    "desc"), 
				"foo", 
				63, 
				99, 
				1, 
				8);	
		}		
		
		[System.Diagnostics.Conditional("DEBUG")]
		[System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		public void DebugShowDown()
		{
			// Next 100 after previous 1 gives the down arrow and RankingDown.
			this.Show(
				false,
				null,
				new EventMatchModel(70001, 
				                    0,
				                    0, 
				                    true, 
				                    true, 
				                    EventMatchType.NORMAL, 
				                    "hoge", 
				                    "desc"), 
				"foo", 
				100, 
				1, 
				1, 
				8);	
		}		
		
		[System.Diagnostics.Conditional("DEBUG_MENU_ENABLED")]
		[System.Diagnostics.Conditional("DEBUG")]
		public void DebugShowUpTripleElimination() 
		{
			// Same numbers as DebugShowDown, but with the THREE_TIMES_LOSE_END type, so the
			// three-times-lose-end containers, handlers and ranking container are used.
			this.Show(
				false,
				null,
				new EventMatchModel(70001, 
				                    0,
				                    0, 
				                    true, 
				                    true, 
				                    EventMatchType.THREE_TIMES_LOSE_END, 
				                    "hoge", 
				                    "desc"), 
				"foo", 
				100, 
				1, 
				1, 
				8);	
		}

		private UserEventMatchModel _GetDebugModel()
		{
			// Supplies the user model that Show passes to _SyncResultData when it receives null.
			return new UserEventMatchModel(0, 0, 0, 1, 2, 3, 4, 5, 0, 0, 104, new uint[0]);
		}
		
		/// <summary>
		/// Selects which ranking pair _InitForDebug writes; None leaves the numbers unchanged.
		/// </summary>
		public enum DebugPattern
		{
			None,
			RankingNumNone,
			RankingNumUp,
			RankingNumDown,
		}
	}
}
