/*
 * Plays the rank-match result sequence after a battle. It starts from the pre-battle rank, stars,
 * rate and ranking, then steps a small state machine that animates star gains or losses, rank
 * changes, rate points and ranking position. Show reads the before-and-after values through the
 * rank match service's resolver, draws the starting screen and opens the window. Every animation
 * callback returns to _Next, which picks the following state, and _NextTo starts that state's
 * effect, until the end step emits on the inherited ready subject. ShowConfirm and the two click
 * methods then handle the confirm area, reporting the answer through the two events.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using CommonSoundHelper = Mana.GameComponent.Common.Sound.GameAudioManager.BankType;

namespace Mana.GameComponent.Battle.UI.Result
{
	public class RankMatchBattleResultModal : AbstractBattleResultModal
	{
        /// <summary>
        /// Both events start with an empty handler, so the click methods can Invoke them without a
        /// null check even when nobody has subscribed.
        /// </summary>
        public event Action onYesButtonClicked = () => { };

		public event Action onNoButtonClicked = () => { };

		[SerializeField]
		private RankContainer _rankContainer;

		[SerializeField]
		private StarContainer _starContainer;

		[SerializeField]
		private RankingNumContainer _rankingNumContainer;

        [SerializeField]
        private RatePtContainer _ratePtContainer;

		[SerializeField]
		private StarBaseContainer _starBaseContainer;

		[SerializeField]
		private SRankBaseContainer _sRankBaseContainer;

        [SerializeField]
        private GameObject _sRankStarContainer;

        [SerializeField]
        private GameObject _sRankRateContainer;

		[SerializeField]
		private CutinContainer _cutinContainer;

		[SerializeField]
		private GameObject _confirmArea;

		[SerializeField]
		private Transform _rankNoticeContainer;

		[SerializeField]
		private Text _confirmAreaText;

		/// <summary>
		/// Win steps still to animate for this result: _SetupWinStars fills it with one Normal
		/// entry and, with a win bonus, a Bonus entry, and _WinStars takes them off in that order.
		/// </summary>
		private Queue<_WinStarType> _winStarTypeQueue = new Queue<_WinStarType>();

		private bool _isWon;

		private uint _previousRankId;

		private uint _nextRankId;

		private string _previousRankName;

		private string _nextRankName;

		private int _previousStarNum;

		private int _previousRatePt;

		private int _nextRatePt;

		private int _previousRankingNum;

		private int _nextRankingNum;

		private int _previousStarBaseNum;

		private int _nextStarNum;

		private int _nextStarBaseNum;

		private bool _hasWinBonus;

		/// <summary>
		/// Current step of the result sequence; as an unset enum it starts at Init, the first
		/// value, so the first _Next call after opening takes the Init branch.
		/// </summary>
		private _State _state;

		/// <summary>
		/// Star count shown during the animation; it starts at the previous count and moves by one
		/// per win or loss step, is reset to 0 on rank up and is set to one below the next base on
		/// rank down.
		/// </summary>
		private int _currentStarNum;

		/// <summary>
		/// Whether the screen is currently in S-rank mode; it starts from the previous rank and is
		/// flipped by _RankUp and _RankDown, so later star calls receive the mode the screen now
		/// shows.
		/// </summary>
		private bool _IsSRank;

		private Model.PlayerData.UserRankMatchModel _userRankMatchModel;

        /// <summary>
        /// Public, but Show overwrites it from the model each time, so it is false whenever Show
        /// gets a null model.
        /// </summary>
        public bool IsEloRateSupported;

        public DebugPattern Pattern;

		private bool _IsPreviousSRank { get { return _previousRankId == Model.Config.SRANK_ID; } }

		private bool _IsNextSRank { get { return _nextRankId == Model.Config.SRANK_ID; } }

        /// <summary>
        /// Preset result scenarios that _InitForDebug can load into the result fields; None has no
        /// case there and leaves them untouched.
        /// </summary>
        public enum DebugPattern
        {
            None,
            
            // 通常時の負け星減少
            LoseNormalSimple,
            
            // 星が０の場合に負けてランクダウン
            LoseNormalRankDown,

            LoseSRankRankDown,

            // Sランク到達以降に負け星減少
            LoseSRankRankingNumDown,

            // Sランク到達初回の + 星数変化
            LoseSRankRankingNumFirst,

            // SRp変化しない場合の + 星数変化
            LoseSRankRatePtNone,

            // Srank + SRp None + RankNum None
            LoseSRankRatePtAndRankingNumNone,

            WinNormalSimple,

            // 通常 勝ち星上がってランクアップ
            WinNormalRankUp,

            WinSpecialRankUp,

            // Sランク到達後に勝ち星増減 + 順位が変動しない場合
            WinSRankRankingNumNone,

            // Sランク到達後に順位変動 + rp増減無い場合
            WinSRankRatePtNone,

            // SRp + 順位 変化無い場合
            WinSRankRatePtAndRankingNumNone,

            // 勝利ボーナス（ランク＋星変化なし)
            WinNormalSimpleWithBonus,

            WinSRankRankingNumUpWithBonus,

            // 通常 上がってランクアップ
            WinNormalRankUpWithBonus,

            WinNormalRankUpWithCarryOverBonus,

            // Sランクに昇格(ランクアップしたときはSRpは0になる）
            WinSpecialRankUpWithBonus,

            //Sランクに昇格(繰越が発生した場合）
            WinSpecialRankUpWithCarryOverBonus,

            LoseKeepStar,
        }

		/// <summary>
		/// The confirm text is chosen by appending _WIN or _LOSE to the localisation key, and the
		/// confirm area stays hidden until ShowConfirm. The result data must be synced before
		/// _ShowInitResult, because that method draws from those fields.
		/// </summary>
		public void Show(bool isWon, Model.PlayerData.UserRankMatchModel userRankMatchModel)
		{
            string suffix = isWon ? "_WIN" : "_LOSE";
            _confirmAreaText.text = LocalizationManager.Instance.GetText("BATTLE_SCENE_RESULT_RANK_CONFIRM"+ suffix);
			_confirmArea.SetActive(false);
			base.Show();
			// With a null model no data is read, so _nextStarNum stays -1 while the other result
			// fields keep whatever they held before.
			_nextStarNum = -1;
            if (userRankMatchModel == null)
            {
            }
            else
            {
                _userRankMatchModel = userRankMatchModel;
                _SyncResultData(isWon);
            }
			IsEloRateSupported = _IsEloRateSupported();
			_ShowInitResult();
			// The Open animation is given _Next, which starts the state machine from the Init
			// step.
			_windowAnimatorHandler.PlayWithNext(_Trigger.Open.ToString(), _Next);
		}

		/// <summary>
		/// Copies everything the sequence needs out of the model, so later steps read only these
		/// fields. Rank ids, names, base counts and rates come from the resolver, while the next
		/// star count, bonus flag and ranking orders are read from the model and cast to int.
		/// </summary>
		private void _SyncResultData(bool isWon)
		{
			Service.Colosseum.RankMatchService service = SceneSingleton<BattleUI>.Instance.ServiceManager.RankMatchService;
            Service.Colosseum.RankResolver resolver = service.GetRankResolver();
			_isWon = isWon;
			_previousRankId = resolver.PrevRankId(_userRankMatchModel);
			_nextRankId = resolver.CurRankId(_userRankMatchModel);
			_previousRankName = resolver.PrevRankName(_userRankMatchModel);
			_nextRankName = resolver.CurRankName(_userRankMatchModel);
			_previousStarNum = resolver.PrevStarNum(_userRankMatchModel);
			_previousStarBaseNum = resolver.PrevStarBaseNum(_userRankMatchModel);
			_previousRatePt = resolver.PrevRate(_userRankMatchModel);
			_nextRatePt = resolver.CurRate(_userRankMatchModel);
			_nextStarBaseNum = resolver.CurStarBaseNum(_userRankMatchModel);
			_nextStarNum = (int)_userRankMatchModel.StartNum;
			_hasWinBonus = _userRankMatchModel.HasBonus;
			_previousRankingNum = (int)_userRankMatchModel.PrevRankOrder;
			_nextRankingNum = (int)_userRankMatchModel.FinalRankOrder;
		}

		/// <summary>
		/// Draws the pre-battle state: previous stars, rate, ranking, rank icon and name, with
		/// either the star base or the S-rank base shown depending on whether the previous rank is
		/// S.
		/// </summary>
		private void _ShowInitResult()
		{
			_IsSRank = _IsPreviousSRank;
			_currentStarNum = _previousStarNum;
			_starContainer.ChangeStars(_currentStarNum, _previousStarBaseNum, _IsSRank);
			// When this result promotes to S, the rate starts from 0 instead of the previous rate,
			// and ChangeRatePt then always plays its Up trigger for that case.
			_ratePtContainer.DeployRatePt(_previousRatePt, _IsRankUpToS());
			_rankingNumContainer.DeployRankingNum(_previousRankingNum);
			_rankContainer.DeployRankIcon(_previousRankId, _nextRankId);
			_rankContainer.ChangeRankName(_previousRankName);
			_starBaseContainer.Show(!_IsSRank);
			_sRankBaseContainer.Show(_IsSRank);
            // The rank notice is shown only when the previous rank id is at or above DRANK_ID.
            _rankNoticeContainer.gameObject.SetActive(_previousRankId >= Model.Config.DRANK_ID);
            // Only one of the two S-rank panels stays visible: with Elo rating the star panel is
            // hidden, otherwise the rate panel is.
            if (IsEloRateSupported)
            {
                _sRankStarContainer.SetActive(false);
            }
            else
            {
                _sRankRateContainer.SetActive(false);
            }
		}

		/// <summary>
		/// The count is raised before the cut-in, so the star animation, run in the cut-in
		/// callback, receives the new total and then calls _Next.
		/// </summary>
		private void _WinNormalStars()
		{
			_currentStarNum++;
			_cutinContainer.ShowCutin(CutinContainer.CutinType.StarGet, delegate
			{
				_starContainer.WinStarsAnimation(_currentStarNum, _IsSRank, _Next);
			});
		}

		/// <summary>
		/// Removes one star and hands _Next to the break animation; no cut-in is shown for a loss.
		/// </summary>
		private void _LoseStars()
		{
			_currentStarNum--;
			_starContainer.LoseStarsAnimation(_currentStarNum, _IsSRank, _Next);
		}

		/// <summary>
		/// Same as _WinNormalStars, but with the bonus cut-in and the bonus star animation.
		/// </summary>
		private void _WinBonusStars()
		{
            
			_currentStarNum++;
			_cutinContainer.ShowCutin(CutinContainer.CutinType.StarGetWin, delegate
			{
				_starContainer.WinBonusStarsAnimation(_currentStarNum, _IsSRank, _Next);
			});
		}

		/// <summary>
		/// Stars restart at 0, and after the cut-in and rank icon animation the display switches to
		/// the next rank's base and name. A promotion to S swaps stars and name before playing the
		/// special trigger, while a normal promotion does the swap in the delegate handed to the
		/// animation.
		/// </summary>
		private void _RankUp()
		{
			_currentStarNum = 0;
			_cutinContainer.ShowCutin(CutinContainer.CutinType.RankUp, delegate
			{
				_rankContainer.RankUpAnimation(delegate
				{
					if (_IsNextSRank)
					{
						_sRankBaseContainer.Show(true);
						_starContainer.ChangeStars(_currentStarNum, _nextStarBaseNum, true);
						_rankContainer.ChangeRankName(_nextRankName);
						_windowAnimatorHandler.PlayWithNext(_Trigger.ChangeDisplaySpecialUp.ToString(), _Next);
                        // Set after the special trigger is started, which is why the star call
                        // above passes true explicitly instead of reading this flag.
                        _IsSRank = true;
                    }
					else
					{
						_windowAnimatorHandler.PlayWithNext(_Trigger.ChangeDisplayNormalUp.ToString(), delegate
						{
							_starContainer.ChangeStars(_currentStarNum, _nextStarBaseNum, false);
							_rankContainer.ChangeRankName(_nextRankName);
						}, _Next);
					}
				});
			});
		}

		/// <summary>
		/// Leaves the count one below the next rank's base; for example, a next base of 5 shows 4
		/// stars. If the screen was in S mode, the normal star base is brought back before the
		/// special-down trigger; otherwise stars and name are swapped inside the normal-down
		/// animation's delegate.
		/// </summary>
		private void _RankDown()
		{
			_currentStarNum = _nextStarBaseNum - 1;
			_cutinContainer.ShowCutin(CutinContainer.CutinType.RankDown, delegate
			{
				_rankContainer.RankDownAnimation(delegate
				{
					if (_IsSRank)
					{
						_starBaseContainer.Show(true);
						_starContainer.ChangeStars(_currentStarNum, _nextStarBaseNum, false);
						_rankContainer.ChangeRankName(_nextRankName);
						_windowAnimatorHandler.PlayWithNext(_Trigger.ChangeDisplaySpecialDown.ToString(), _Next);
					}
					else
					{
						_windowAnimatorHandler.PlayWithNext(_Trigger.ChangeDisplayNormalDown.ToString(), delegate
						{
							_starContainer.ChangeStars(_currentStarNum, _nextStarBaseNum, false);
							_rankContainer.ChangeRankName(_nextRankName);
						}, _Next);
					}
                    // Cleared in both branches, because the code treats every demotion as ending
                    // outside S mode.
                    _IsSRank = false;
				});
			});
		}

		private void _ChangeRatePt()
		{
			// When the rate is unchanged and this is not a promotion to S, the container calls _Next
			// at once. The SRankInit guard keeps this method from being reached in that case.
			_ratePtContainer.ChangeRatePt(_nextRatePt, _previousRatePt, _IsRankUpToS(), _Next);
		}

		private void _ChangeRankingNum()
		{
			_rankingNumContainer.ChangeRankingNum(_nextRankingNum, _previousRankingNum, _Next);
		}

		private enum _Trigger
		{
			Open,
			ChangeDisplayNormalUp,
			ChangeDisplayNormalDown,
			ChangeDisplaySpecialUp,
			ChangeDisplaySpecialDown
		}

		private enum _State
		{
			Init,
			SRankInit,
			CheckWinStars,
			WinStarsEffect,
			EndWinStars,
			LoseStarsEffect,
			RankUp,
			RankDown,
			ChangeRatePt,
			ChangeRankingNum,
			EndResult
		}

		private enum _WinStarType
		{
			Normal,
			Bonus
		}

		/// <summary>
		/// Registers the back key to act like the No button and keeps its id in _backKeySeq for
		/// ClickNoButton, clears touch guards, plays the tap sound and shows the confirm area.
		/// </summary>
		public override void ShowConfirm()
		{
			_backKeySeq = BackKeyManager.Instance.SetBaseBackKey(ClickNoButton, true);
			TouchGuardManager.Instance.Clear(string.Empty);
			GameAudioManager.Instance.PlaySE(CommonSoundHelper.SE_Common, "af_btl_result_tapnext", false, null);
			_confirmArea.SetActive(true);
		}

		/// <summary>
		/// Advances the state machine by one step. The state before the switch is kept so that
		/// _NextTo runs only when the step actually changes. Each effect started there calls _Next
		/// again when its animation ends, and the pass-through states call it at once.
		/// </summary>
		private void _Next()
		{
			_State state = _state;
			switch (_state)
			{
			case _State.Init:
                // A previous S rank with Elo rating skips stars entirely and goes to the rate and
                // ranking steps, win or lose. Otherwise an unchanged star count ends the result at
                // once.
                if(_previousRankId == Model.Config.SRANK_ID && IsEloRateSupported) {
                    _state = _State.SRankInit;
                }
				else if (_nextStarNum == _previousStarNum)
				{
					_state = _State.EndResult;
				}
				else if (_isWon)
				{
					_SetupWinStars();
					_state = _State.CheckWinStars;
				}
				else
				{
					// On a loss, a rank change with the count already at 0 plays the demotion;
					// otherwise one star is removed. The count here is still the previous one,
					// since _LoseStars has not run yet.
					_state = ((!_IsRankDownEffect()) ? _State.LoseStarsEffect : _State.RankDown);
				}
				break;
            // The rate change comes first, then the ranking; each is skipped when its value did
            // not change, and the ChangeRatePt step goes on to the ranking check afterwards.
            case _State.SRankInit:
                if(_IsRatePtChangeEffect()) {
                    _state = _State.ChangeRatePt;
                } else if(_IsRankingNumChangeEffect()) {
                    _state = _State.ChangeRankingNum;
                } else {
					_state = _State.EndResult;
                }
                break;
			case _State.LoseStarsEffect:
				_state = ((!_IsRankingNumChangeEffect()) ? _State.EndResult : _State.ChangeRankingNum);
				break;
			case _State.RankDown:
				_state = _State.EndResult;
				break;
			// Before each queued win star, a rank change with the count already at the previous
			// base plays the promotion first. Example: 4 of 5 stars with a bonus and a rank
			// change. Normal raises the count to 5, the next check sees 5 >= 5 and promotes to 0,
			// and the Bonus star then shows 1.
			case _State.CheckWinStars:
				_state = ((!_IsRankUpEffect()) ? _State.WinStarsEffect : _State.RankUp);
				break;
			case _State.WinStarsEffect:
				// Loops back to CheckWinStars while entries remain in the queue.
				_state = ((_winStarTypeQueue.Count != 0) ? _State.CheckWinStars : _State.EndWinStars);
				break;
			case _State.RankUp:
                // A promotion to S with Elo rating leaves the star loop for the rate and ranking
                // steps, so any entry still queued is not animated; otherwise the pending win star
                // plays next.
                if(_nextRankId == Model.Config.SRANK_ID && IsEloRateSupported) {
                        _state = _State.SRankInit;
                } else {
				    _state = _State.WinStarsEffect;
                }
				break;
			case _State.EndWinStars:
				_state = ((!_IsRankingNumChangeEffect()) ? _State.EndResult : _State.ChangeRankingNum);
				break;
			case _State.ChangeRatePt:
				_state = ((!_IsRankingNumChangeEffect()) ? _State.EndResult : _State.ChangeRankingNum);
				break;
			case _State.ChangeRankingNum:
                _state = _State.EndResult;
				break;
			// States without a case here, EndResult included, fall back to Init, for which _NextTo
			// does nothing.
			default:
				_state = _State.Init;
				break;
			}
			if (state != _state)
			{
				_NextTo(_state);
			}
		}

		/// <summary>
		/// Starts the effect for the state _Next just chose. SRankInit, CheckWinStars and
		/// EndWinStars have no animation and only decide again, so they recurse into _Next
		/// immediately.
		/// </summary>
		private void _NextTo(_State nextState)
		{
			switch (nextState)
			{
            case _State.SRankInit:
                _Next();
                break;
			case _State.CheckWinStars:
				_Next();
				break;
			case _State.WinStarsEffect:
				_WinStars();
				break;
			case _State.LoseStarsEffect:
				_LoseStars();
				break;
			case _State.EndWinStars:
				_Next();
				break;
			case _State.RankUp:
				_RankUp();
				break;
			case _State.RankDown:
				_RankDown();
				break;
            case _State.ChangeRatePt:
				_ChangeRatePt();
				break;
			case _State.ChangeRankingNum:
				_ChangeRankingNum();
				break;
			// Final step: signals through the inherited subject that the result animation has
			// finished.
			case _State.EndResult:
				_onReadyToResultEndSubject.OnNext(Unit.Default);
				break;
			}
		}

		/// <summary>
		/// Only appends one Normal entry and an optional Bonus entry; it is called on the Init path
		/// for a win.
		/// </summary>
		private void _SetupWinStars()
		{
			_winStarTypeQueue.Enqueue(_WinStarType.Normal);
			if (_hasWinBonus)
			{
				_winStarTypeQueue.Enqueue(_WinStarType.Bonus);
			}
		}

		/// <summary>
		/// CheckWinStars is entered only right after an entry was queued or while the queue is
		/// non-empty, and neither it nor RankUp removes one, so there is always an entry here.
		/// </summary>
		private void _WinStars()
		{
			_WinStarType winStarType = _winStarTypeQueue.Dequeue();
			switch (winStarType)
			{
			case _WinStarType.Normal:
				_WinNormalStars();
				break;
			case _WinStarType.Bonus:
				_WinBonusStars();
				break;
			}
		}

        /// <summary>
        /// Returns false without a model, so a Show with null data never takes the Elo S-rank path.
        /// </summary>
        private bool _IsEloRateSupported()
        {
            // DebugPattern用
            if (_userRankMatchModel != null) {
                return _userRankMatchModel.IsELORateRankMatch();
            }
            return false;
        }

		/// <summary>
		/// True when the rank changes and the displayed count has reached the previous rank's base,
		/// for example 3 stars with a base of 3.
		/// </summary>
		private bool _IsRankUpEffect()
		{
			return _previousRankId != _nextRankId && _currentStarNum >= _previousStarBaseNum;
		}

		/// <summary>
		/// True when the rank changes and the displayed count is 0; on a loss this is checked
		/// before any star is removed.
		/// </summary>
		private bool _IsRankDownEffect()
		{
			return _previousRankId != _nextRankId && _currentStarNum == 0;
		}

		private bool _IsRankUpToS()
		{
			return _previousRankId != _nextRankId && _nextRankId == Model.Config.SRANK_ID;
		}

		/// <summary>
		/// A promotion to S always shows the rate step; once already at S, it shows only when the
		/// rate moved.
		/// </summary>
		private bool _IsRatePtChangeEffect()
		{
			if (_IsRankUpToS())
			{
				return true;
			}
			if (_IsNextSRank && _previousRatePt != _nextRatePt)
			{
				return true;
			}
            return false;
		}

		/// <summary>
		/// Ranking is animated only when the next rank is S and its order changed.
		/// </summary>
		private bool _IsRankingNumChangeEffect()
		{
			return _IsNextSRank && _previousRankingNum != _nextRankingNum;
		}

		public void ClickYesButton()
		{
			onYesButtonClicked.Invoke();
		}

		/// <summary>
		/// Removes the back-key entry that ShowConfirm registered before notifying listeners.
		/// </summary>
		public void ClickNoButton()
		{
			BackKeyManager.Instance.RemoveIfContains(_backKeySeq);
			onNoButtonClicked.Invoke();
		}

		/// <summary>
		/// Overwrites the result fields with a fixed scenario. Each case sets only the fields it
		/// lists, so any others keep their current values.
		/// </summary>
		private void _InitForDebug(DebugPattern debugPattern)
		{
			switch (debugPattern)
			{
			// 通常時の負け星減少
			case DebugPattern.LoseNormalSimple:
				_isWon = false;
				_previousRankId = 102;
				_nextRankId = 102;
				_previousRankName = "A+";
				_nextRankName = "A+";
				_previousStarNum = 1;
				_previousStarBaseNum = 7;
				_nextStarBaseNum = 7;
				_previousRatePt = 1400;
				_nextRatePt = 1370;
				break;
			// 星が０の場合に負けてランクダウン
			case DebugPattern.LoseNormalRankDown:
				_isWon = false;
				_previousRankId = 105;
				_nextRankId = 106;
				_previousRankName = "B";
				_nextRankName = "C+";
				_previousStarNum = 0;
				_previousStarBaseNum = 6;
				_nextStarBaseNum = 5;
				_previousRatePt = 1400;
				_nextRatePt = 1370;
				break;
            case DebugPattern.LoseSRankRankDown:
                _isWon = false;
                _previousRankId = 101;
                _nextRankId = 102;
                _previousRankName = "S";
                _nextRankName = "A+";
                _previousStarNum = 0;
                _nextStarBaseNum = 7;
                _previousRatePt = 1400;
				_nextRatePt = 1370;
                _previousRankingNum = 7484;
                break;
            // Sランク到達以降に負け星減少 (星1つずつ減少）
            case DebugPattern.LoseSRankRankingNumDown:
                _isWon = false;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 38;
                _previousRatePt = 1400;
				_nextRatePt = 1370;
                _previousRankingNum = 343;
                _nextRankingNum = 1017;
				break;
            // 順位がランクインして0なので+に変動した
            case DebugPattern.LoseSRankRankingNumFirst:
                _isWon = false;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 38;
                _previousRatePt = 1400;
				_nextRatePt = 1370;
				_previousRankingNum = 0;
				_nextRankingNum = 931;
				break;
            // SRp下がらない
            case DebugPattern.LoseSRankRatePtNone:
                _isWon = false;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 38;
                _previousRatePt = 1370;
                _nextRatePt = 1370;
                _previousRankingNum = 900;
                _nextRankingNum = 931;
                break;
            // 変化無し
            case DebugPattern.LoseSRankRatePtAndRankingNumNone:
                _isWon = false;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 38;
                _previousRatePt = 1370;
                _nextRatePt = 1370;
                _previousRankingNum = 931;
                _nextRankingNum = 931;
                break;

			case DebugPattern.WinNormalSimple:
				_isWon = true;
				_previousRankId = 115;
				_nextRankId = 115;
				_previousRankName = "G";
				_nextRankName = "G";
				_previousStarNum = 0;
				_previousStarBaseNum = 3;
				_previousRatePt = 1400;
				_nextRatePt = 1450;
				break;

			case DebugPattern.WinNormalRankUp:
				_isWon = true;
				_previousRankId = 114;
				_nextRankId = 113;
				_previousRankName = "G+";
				_nextRankName = "F";
				_previousStarNum = 3;
				_previousStarBaseNum = 3;
				_nextStarBaseNum = 3;
				_previousRatePt = 1400;
				_nextRatePt = 1450;
				break;

			case DebugPattern.WinSpecialRankUp:
				_isWon = true;
				_previousRankId = 102;
				_nextRankId = 101;
				_previousRankName = "A+";
				_nextRankName = "S";
				_previousStarNum = 7;
				_previousStarBaseNum = 7;
				_nextStarBaseNum = 7;
				_previousRatePt = 1400;
				_nextRatePt = 1450;
				_previousRankingNum = 9876;
				_nextRankingNum = 9000;
				break;

            // Sランク昇格後に勝ち星＋＋、順位下がらない
            case DebugPattern.WinSRankRankingNumNone:
                _isWon = true;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 76;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _previousRankingNum = 777;
                _nextRankingNum = 777;
                break;

            // Sランク昇格後順位下がる => ＋＋、SRpなし
            case DebugPattern.WinSRankRatePtNone:
                _isWon = true;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 76;
                _previousRatePt = 1400;
                _nextRatePt = 1400;
                _previousRankingNum = 777;
                _nextRankingNum = 701;
                break;

            // SRp変化無し、順位変化無し
            case DebugPattern.WinSRankRatePtAndRankingNumNone:
                _isWon = true;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 76;
                _previousRatePt = 1450;
                _nextRatePt = 1450;
                _previousRankingNum = 777;
                _nextRankingNum = 777;
                break;
            case DebugPattern.WinNormalSimpleWithBonus:
                _isWon = true;
                _previousRankId = 111;
                _nextRankId = 111;
                _previousRankName = "E";
                _nextRankName = "E";
                _previousStarNum = 2;
                _previousStarBaseNum = 4;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = true;
                break;
            // Sランク上がる + 順位下がる
            case DebugPattern.WinSRankRankingNumUpWithBonus:
                _isWon = true;
                _previousRankId = 101;
                _nextRankId = 101;
                _previousRankName = "S";
                _nextRankName = "S";
                _previousStarNum = 1;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _previousRankingNum = 882;
                _nextRankingNum = 871;
                _hasWinBonus = true;
                break;
            case DebugPattern.WinNormalRankUpWithBonus:
                _isWon = true;
                _previousRankId = 109;
                _nextRankId = 108;
                _previousRankName = "D";
                _nextRankName = "D+";
                _previousStarNum = 4;
                _previousStarBaseNum = 5;
                _nextStarBaseNum = 5;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = true;
                break;
                
            // ランク昇格時の繰り越し
            case DebugPattern.WinNormalRankUpWithCarryOverBonus:
                _isWon = true;
                _previousRankId = 106;
                _nextRankId = 105;
                _previousRankName = "C+";
                _nextRankName = "B";
                _previousStarNum = 5;
                _previousStarBaseNum = 5;
                _nextStarBaseNum = 6;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = true;
                break;

            // ランクアップ（ボーナスあり）
            case DebugPattern.WinSpecialRankUpWithBonus:
                _isWon = true;
                _previousRankId = 102;
                _nextRankId = 101;
                _previousRankName = "A+";
                _nextRankName = "S";
                _previousStarNum = 6;
                _previousStarBaseNum = 7;
                _nextStarBaseNum = 0;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = true;
                _nextRankingNum = 9876;
                break;

            // Sランク昇格にて繰越が発生する
            case DebugPattern.WinSpecialRankUpWithCarryOverBonus:
                _isWon = true;
                _previousRankId = 102;
                _nextRankId = 101;
                _previousRankName = "A+";
                _nextRankName = "S";
                _previousStarNum = 7;
                _previousStarBaseNum = 7;
                _nextStarBaseNum = 0;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = true;
                _nextRankingNum = 9876;
                break;

            // 負け星減らなし（なので星あらわれずに順位小さくなる）
            case DebugPattern.LoseKeepStar:
                _isWon = false;
                _previousRankId = 115;
                _nextRankId = 115;
                _previousRankName = "G";
                _nextRankName = "G";
                _previousStarNum = 1;
                _previousStarBaseNum = 7;
                _nextStarBaseNum = 7;
                _nextStarNum = 1;
                _previousRatePt = 1400;
                _nextRatePt = 1450;
                _hasWinBonus = false;
                break;
			}
		}
	}
}
