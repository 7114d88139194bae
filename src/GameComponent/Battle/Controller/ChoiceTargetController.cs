/*
 * Runs the step where the player picks a target for a hand card's skill. StartChoiceTarget stores
 * the card, the callbacks and the drop info, then asks the candidate helper for candidates. If
 * there are none, it reports success with null at once; otherwise it opens the choice container. A
 * coroutine waits until the battle scene has no pending view commands, then dims the screen, hides
 * the menu, log, mana, deck and turn views, and marks players and cards that are not candidates. A
 * pointer-up is turned into a target by ChoiceTargetHelper, and both success and cancel restore
 * the views before their callbacks run. Initialize must run first, since it wires the events and
 * creates the helper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Mana.GameComponent.Battle.UI.Hand;
using Mana.GameComponent.Battle.UI.ChoiceTarget;
using Mana.GameComponent.Common;
using Mana.GameComponent.Battle.UI;
using Mana.Model.Card;
using Mana.Model.Battle;
using Mana.Model.Battle.Skill;
using Mana.Library;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// 対象を選択するControllerクラス
	/// </summary>
	public class ChoiceTargetController : GameBehaviour
	{
		[SerializeField]
		private ChoiceTargetContainer _choiceTargetContainer;

		[SerializeField]
		private ChoiceTargetContainerTouchHandler _choiceTargetContainerTouchHandler;

		[SerializeField]
		private GameObject _choiceBlindfoldContainer;

		// 成功時に呼ぶAction
		private Action<BattleTargetInfo> _choiceSuccessCallback;

		// 失敗時に呼ぶAction
		private Action _choiceCancelCallback;

		// 選択を開始したときの手札のオブジェクト
		private SelfHandCard _currentHandCard;

		// ドロップしたオブジェクトの情報
		private BattleTargetInfo _dropBattleTargetInfo;

		// ドロップしたオブジェクト自体
		private IDroppedTarget _droppedTarget;

		private BattleSceneController _battleSceneController;
		private ShowChoiceTargetCandidateHelper _showChoiceTargetCandidateHelper;

		/// <summary>
		/// Ids of players whose guardian views were switched to the non-appeal look, kept so the
		/// exit path undoes exactly those and then clears the list.
		/// </summary>
		private List<uint> _nonAppealUserIdList = new List<uint>();
		/// <summary>
		/// Cards that were switched to the non-appeal look, kept for the same undo on exit.
		/// </summary>
		private List<UserCard> _nonAppealUserCardList = new List<UserCard>();

		private BattleInfo _battleInfo;
		private BattleUI _battleUI;

		private ChoiceTargetHelper _choiceTargetHelper;

		private SkillTarget _skillTarget;
		/// <summary>
		/// Cleared by ResetChoiceTargetParam; the coroutine re-checks it before entering choice
		/// mode.
		/// </summary>
		private List<ITargetCandidate> _currentCandidateList;

		/// <summary>
		/// 初期化時に呼び出す関数
		/// </summary>
		/// <param name="battleInfo">Battle info.</param>
		/// <param name="showChoiceTargetCandidateHelper">Show choice target candidate helper.</param>
		/// <param name="battleUI">Battle user interface.</param>
		public void Initialize(BattleInfo battleInfo, ShowChoiceTargetCandidateHelper showChoiceTargetCandidateHelper, BattleUI battleUI)
		{
			_battleSceneController = SceneSingleton<BattleSceneController>.Instance;
			_showChoiceTargetCandidateHelper = showChoiceTargetCandidateHelper;

			_battleInfo = battleInfo;
			_battleUI = battleUI;

			_choiceTargetHelper = new ChoiceTargetHelper(_battleInfo);

			// The touch handler's choice and game-over events and the cancel button all lead into
			// the shared ending path in _EndChoiceTarget.
			_choiceTargetContainerTouchHandler.onChoice += _OnChoiced;
			_choiceTargetContainerTouchHandler.onGameIsOver += _Cancel;

			_choiceTargetContainer.onClickCancelButton += _Cancel;
		}

		/// <summary>
		/// 選択を開始するための関数
		/// </summary>
		/// <param name="selfHandCard">Self hand card.</param>
		/// <param name="dropBattleTargetInfo">Drop battle target info.</param>
		/// <param name="droppedTarget">Dropped target.</param>
		/// <param name="choiceSuccessCallback">Choice success callback.</param>
		/// <param name="choiceCancelCallback">Choice cancel callback.</param>
		public void StartChoiceTarget(SelfHandCard selfHandCard, BattleTargetInfo dropBattleTargetInfo, IDroppedTarget droppedTarget, Action<BattleTargetInfo> choiceSuccessCallback, Action choiceCancelCallback)
		{
			_currentHandCard = selfHandCard;
			_droppedTarget = droppedTarget;
			_choiceSuccessCallback = choiceSuccessCallback;
			_choiceCancelCallback = choiceCancelCallback;
			_dropBattleTargetInfo = dropBattleTargetInfo;

			CardInfo cardInfo = selfHandCard.GetCardInfo();

			_skillTarget = cardInfo.GetChoiceSkillTarget();

			selfHandCard.IsChoosing = true;

			// If there is no choice skill target, or the candidate list is empty, nothing needs
			// choosing: the success callback gets null without opening the container or touching
			// any view.
			if (_skillTarget != null)
			{
				_currentCandidateList = _showChoiceTargetCandidateHelper.UpdateCandidateList(_skillTarget, _battleInfo, _dropBattleTargetInfo);

				if (_currentCandidateList.Count > 0)
				{
					// The container opens right away, but choice mode waits inside the coroutine.
					StartCoroutine(_WaitAndEnterChoiceMode());

					return;
				}
			}

			_choiceSuccessCallback(null);
		}

		private IEnumerator _WaitAndEnterChoiceMode()
		{
			_choiceTargetContainer.Open();

			while (true)
			{
				// Polls once per frame until the scene's view command count is zero, so choice
				// mode starts only after earlier view commands have drained.
				if (_battleSceneController.ViewCommandCount() == 0)
				{
					break;
				}

				yield return null;
			}

			// Re-checked because ResetChoiceTargetParam may clear the list while the coroutine
			// waits; in that case the container stays open but choice mode is not entered.
			if (_currentCandidateList != null && _currentCandidateList.Count > 0)
			{
				_StartChoiceMode();
			}
		}

		private void _StartChoiceMode()
		{
			_choiceTargetContainer.StartWaitForChoosing();
			_EnterChoiceModeView();

			// The card is told which dropped target started the choice, after the choice view is
			// set up.
			_currentHandCard.OnChooseTargetStarted(_droppedTarget);
		}

		private void _Success(BattleTargetInfo choiceBattleTargetInfo)
		{
			// _Success and _Cancel differ only in which stored callback runs once the container is
			// closed.
			_EndChoiceTarget(() =>
				{
					// 成功時アクションを実行
					CallbackUtil.Run(_choiceSuccessCallback, choiceBattleTargetInfo);
				});
		}

		private void _Cancel()
		{
			_EndChoiceTarget(() =>
				{
					// 失敗時アクションを実行
					CallbackUtil.Run(_choiceCancelCallback);
				});
		}

		/// <summary>
		/// The order is: notify the card, restore the views right away, then pass onClosed to
		/// Close, so the callback sees the restored UI.
		/// </summary>
		private void _EndChoiceTarget(Action onClosed)
		{
			// currentHandCardの処理
			if (_currentHandCard != null)
			{
				_currentHandCard.OnChooseTargetEnded();
			}

			_ExitChoiceModeView();
			// ChoiceTargetContainerを閉じる処理
			_choiceTargetContainer.Close(onClosed);
		}

		// PointerUpイベントのcallback
		private void _OnChoiced(PointerEventData eventData)
		{
			// A null result means the touch gave no usable target, so that branch ends in cancel;
			// both branches go through ChoiceTarget before ending.
			BattleTargetInfo choiceBattleTargetInfo = _choiceTargetHelper.CreateChoiceTarget(_skillTarget, eventData, _dropBattleTargetInfo);

			if (choiceBattleTargetInfo != null)
			{
				_choiceTargetContainer.ChoiceTarget(() =>
					{
						_Success(choiceBattleTargetInfo);
					});
			}
			else
			{
				_choiceTargetContainer.ChoiceTarget(() =>
					{
						_Cancel();
					});
			}
		}

		/// <summary>
		/// ターンの終了に呼び出される関数
		/// </summary>
		public void TurnEnd()
		{
			// Ending the turn takes the cancel path, restoring the views and running the stored
			// cancel callback.
			_Cancel();
		}

		/// <summary>
		/// 決着時に呼ばれる関数
		/// </summary>
		public void GameIsOver()
		{
			// Game over reaches _Cancel through the handler's onGameIsOver event, which Initialize
			// wired up.
			if (_choiceTargetContainerTouchHandler != null)
			{
				_choiceTargetContainerTouchHandler.OnGameIsOver();
			}
		}

		/// <summary>
		/// Clears only the per-choice card, callbacks, drop info and candidates; the skill target,
		/// dropped target and non-appeal lists are left as they are.
		/// </summary>
		public void ResetChoiceTargetParam()
		{
			_currentHandCard = null;
			_choiceSuccessCallback = null;
			_choiceCancelCallback = null;
			_dropBattleTargetInfo = null;
			_currentCandidateList = null;
		}

		private void _EnterChoiceModeView()
		{
			// 暗転用コンテナをアクティブに
			_choiceBlindfoldContainer.SetActive(true);

			_battleUI.GetMenuController().HideMenuButton();
			_battleUI.GetBattleLogController().HideAll();
			_battleUI.GetManaController().HideManaView();
			_battleUI.GetDeckController().HideDeck();
			_battleUI.GetTurnController().OnChoiceMode(true);

			// Both players are passed, and the helper returns the ones that should look
			// non-appealing given the current candidates.
			List<uint> playerIdList = new List<uint>
			{
				_battleInfo.SelfUser.UserId,
				_battleInfo.OpponentUser.UserId
			};

			_nonAppealUserIdList = _showChoiceTargetCandidateHelper.GetNonAppealUserIdList(_battleInfo, _currentCandidateList, playerIdList);

			_nonAppealUserIdList.ForEach((uint userId) =>
				{
					_battleUI.GetGuardianController().EnterChoiceModeNonAppealView(userId);
					_battleUI.GetGuardianPowerController().EnterChoiceModeNonAppealView(userId);
				});

			// Self cards come first, then opponent cards; the one resulting list is sent to both
			// the field and terrain controllers.
			List<UserCard> userCardList = new List<UserCard>();
			userCardList.AddRange(_battleInfo.SelfUser.UserCardAdditionalOrderList);
			userCardList.AddRange(_battleInfo.OpponentUser.UserCardAdditionalOrderList);

			_nonAppealUserCardList = _showChoiceTargetCandidateHelper.GetNonAppealUserCardList(_battleInfo, _currentCandidateList, userCardList);

			_battleUI.GetFieldCardController().EnterChoiceModeNonAppealView(_nonAppealUserCardList);
			_battleUI.GetTerrainCardController().EnterChoiceModeNonAppealView(_nonAppealUserCardList);

			_showChoiceTargetCandidateHelper.ShowCandidates();
		}

		private void _ExitChoiceModeView()
		{
			// 暗転用コンテナを非アクティブに
			_choiceBlindfoldContainer.SetActive(false);

			// Entry hides the menu and log without conditions, but exit brings back the menu only
			// when HasMenu is set, and the log button only outside tutorials.
			if (_battleInfo.InitParam.HasMenu)
			{
				_battleUI.GetMenuController().ShowMenuButtonWithoutAnimation();
			}

			if (!_battleInfo.InitParam.IsTutorial)
			{
				// Bug6805対応:選択肢出現→解消でバトルログボタン表示
				_battleUI.GetBattleLogController().ShowBattleLogButtonWithoutAnimation();
			}

			// マナを表示状態に
			_battleUI.GetManaController().ShowManaView();

			// 山札を表示状態に
			_battleUI.GetDeckController().ShowDeck();

			// ターンを表示状態に
			_battleUI.GetTurnController().OnChoiceMode(false);

			// プレイヤーやフィールドカードの非アピール表示に時のビューをもとの状態に戻す
			if (_nonAppealUserIdList.Count > 0)
			{
				_nonAppealUserIdList.ForEach((uint userId) =>
					{
						_battleUI.GetGuardianController().ExitChoiceModeNonAppealView(userId);
						_battleUI.GetGuardianPowerController().ExitChoiceModeNonAppealView(userId);
					});

				_nonAppealUserIdList.Clear();
			}

			if (_nonAppealUserCardList.Count > 0)
			{
				_battleUI.GetFieldCardController().ExitChoiceModeNonAppealView(_nonAppealUserCardList);
				_battleUI.GetTerrainCardController().ExitChoiceModeNonAppealView(_nonAppealUserCardList);
				_nonAppealUserCardList.Clear();
			}

			// Candidate markers are cleared last, after every view has been restored.
			_showChoiceTargetCandidateHelper.ClearAllCandidates();
		}
	}
}
