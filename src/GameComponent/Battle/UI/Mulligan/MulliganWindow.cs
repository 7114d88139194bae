/*
 * Runs the mulligan screen: it builds a three-card or four-card area, deals the cards, counts down
 * and reports which cards the player selected. Initialize must come before Open, since it hooks
 * the timer events and creates the card area. After the deal animation, Open shows the buttons,
 * starts the timer and makes the back key act like the mulligan button. The selection reaches
 * onMulliganSelected either from the button or when the timer runs out. EndSwitchCard then
 * confirms every card and calls the callback given to Open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Card;
using Mana.Repository;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Mulligan
{
	public class MulliganWindow : GameBehaviour
	{
		/// <summary>
		/// トリガー名
		/// </summary>
		private enum _Trigger
		{
			Start,
			End,
			NormalEnd,
			Warning
		}

		public event Action<List<MulliganCard>> onMulliganSelected = delegate {};

		public float RepositionDuration = 0.5f;

		[SerializeField] private Button _okButton;
		[SerializeField]
		private MulliganTimerContainer _mulliganTimerContainer;
		[SerializeField]
		private MulliganTickerContainer _mulliganTickerContainer;
		[SerializeField] private GameObject _waitingForOpponentObject;
		[SerializeField] private GameObject _buttonAreaObject;
		[SerializeField] private Transform _cardFromPointTransform;
		[SerializeField] private GameObject _mulligan3CardAreaPrefab;
		[SerializeField] private GameObject _mulligan4CardAreaPrefab;
		[SerializeField] private GameObject _mulliganCardPrefab;
		[SerializeField] private AnimatorHandler _backgroundAnimatorHandler;
        [SerializeField] private Animator _timerContainerAnimator;
        [SerializeField] private Animator _tickerContainerAnimator;

		private MulliganCardArea _mulliganCardArea;
		/// <summary>
		/// Open stores this callback, and EndSwitchCard calls it once every card has finished
		/// confirming.
		/// </summary>
		private Action _cardSwitchedCallback;


		#region Method

		public void Initialize (bool isFirstAttack)
		{
			_mulliganTimerContainer.OnNearlyTimeUp += _ShowWarningAnimation;
			_mulliganTimerContainer.OnTimeUp += _ExecuteMulligan;
			_mulliganTickerContainer.SetTickerTextKey ("BATTLE_SCENE_MULLIGAN_TICKER_SELECT");
			// isFirstAttack chooses the three-card area; otherwise the four-card area is used.
			GameObject cardAreaPrefab = isFirstAttack ? _mulligan3CardAreaPrefab : _mulligan4CardAreaPrefab;
			_mulliganCardArea = CommonUITools.SpawnPrefab<MulliganCardArea> (cardAreaPrefab, CachedTransform);
			_mulliganCardArea.Initialize (_mulliganCardPrefab);
		}

		public void Open(List<uint> cardIdList, Action cardSwitchedCallback)
		{
			_cardSwitchedCallback = cardSwitchedCallback;
			_mulliganCardArea.AddMulliganCard (cardIdList);
			CachedGameObject.SetActive (true);
			// The buttons, timer and back key appear only after the cards are dealt, so no
			// selection can be sent before then.
			_mulliganCardArea.ShowCards (_cardFromPointTransform.position, delegate {
				// ボタン表示、カウントダウン開始
				_buttonAreaObject.SetActive (true);
				_mulliganTimerContainer.StartAnimation ();

				GameSingleton<BackKeyManager>.Instance.SetBaseBackKey(OnClickMulliganButton, true);

				// 2回目以降のオープンはタッチガード無しなので消す
				GameSingleton<TouchGuardManager>.Instance.Clear(Config.BATTLE_INIT_TOUCH_GUARD_KEY);
			});
		}

		public void EndSwitchCard()
		{
			// Each FixCard callback increments this shared counter. The callback that reaches the
			// list count continues to _FixSwitchingCard, so it runs after the last card's
			// animation, whatever order the cards finish in.
			int callIndex = 0;
			var mulliganCardList = GetMulliganCardList ();
			foreach (var card in mulliganCardList) {
				card.FixCard (delegate {
					callIndex++;
					if (callIndex >= mulliganCardList.Count) {
						_FixSwitchingCard();
					}
				});
			}
		}

		private void _FixSwitchingCard()
		{
			_waitingForOpponentObject.SetActive (true);
			_mulliganTickerContainer.SetTickerTextKey ("BATTLE_SCENE_MULLIGAN_TICKER_WAIT");
			AnimatorHandler.EnableAnimator (_tickerContainerAnimator, true);
			_tickerContainerAnimator.Play (_Trigger.Start.ToString ());
			// This runs after the ticker has switched to the waiting text.
			_cardSwitchedCallback ();
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public void Close(Action endCallback)
		{
			_backgroundAnimatorHandler.Play (
				_Trigger.End.ToString (),
				delegate {
					endCallback ();
				});
		}

		public void OnClickMulliganButton()
		{
            _buttonAreaObject.SetActive (false);
			// Stopping the timer here keeps OnTimeUp from running _ExecuteMulligan a second time.
			_mulliganTimerContainer.Stop ();
			_PlaySelectedCardAnimation ();
			_ExecuteMulligan ();
		}

		public List<MulliganCard> GetMulliganCardList()
		{
			return _mulliganCardArea.GetMulliganCardList ();
		}

		private void _ShowWarningAnimation()
		{
			AnimatorHandler.Play (_timerContainerAnimator, _Trigger.Warning.ToString ());
        }

		private void _PlaySelectedCardAnimation()
		{
			_okButton.interactable = false;
            AnimatorHandler.Play (_timerContainerAnimator, _Trigger.End.ToString ());
			AnimatorHandler.Play (_tickerContainerAnimator, _Trigger.End.ToString ());
		}

		private void _ExecuteMulligan()
		{
			//マリガンのタッチガード
			GameSingleton<TouchGuardManager>.Instance.Guard (Config.BATTLE_INIT_TOUCH_GUARD_KEY);

			var mulliganCardList = GetMulliganCardList ();

            // 未選択のマリガンは演出を解除しておく
            foreach (var card in mulliganCardList)
            {
                if (card.IsSelected == false)
                {
                    card.ResetMulliganEffect();
                }
            }

			// This list is empty when nothing was selected, and the subscribers are still called.
			var selectedCardList = mulliganCardList.Where (card => card.IsSelected).ToList ();
			onMulliganSelected (selectedCardList);
		}

		public void DebugOpen()
		{
			// Sets up the singletons and a mock card repository so the window can open on its own.
			// It then opens the four-card area with three copies of one id and no switch callback.
			GameSingleton<TimeManager>.CreateInstance();
			GameSingleton<LocalizationManager>.CreateInstance();
			CardInfo.SetCardInfoRepository(new MockCardInfoRepository());

            Initialize(false);
			List<uint> idList = new List<uint>()
			{
				100010,
				100010,
				100010,
			};
			Open(idList, null);
		}

		#endregion
	}
}
