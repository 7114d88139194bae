/*
 * Runs the mulligan phase around MulliganWindow and the battle scene. Initialize subscribes the
 * selection callback and tells the window whether the local user attacks first. ExecuteMulligan
 * opens the window with the current hand and returns an AnimationResult that completes when the
 * window reports it is done. When cards are picked, _onMulliganSelected asks BattleSceneController
 * for replacements and animates each swap, and BeginPostMulliganProcess later sorts the cards,
 * hands them to the hand controller and destroys the window.
 */
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Battle.UI.Mulligan;
using Mana.GameComponent.Common;
using Mana.Library.Animation;
using Mana.Model.Battle;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mana.GameComponent.Battle.Controller
{
	/// <summary>
	/// マリガン制御
	/// </summary>
	public class MulliganController
        : GameBehaviour
	{
		/// <summary>
		/// Assigned in the inspector; the object is destroyed at the end of _PostMulliganProcess,
		/// so the window methods cannot be used after that.
		/// </summary>
		[SerializeField]
		private MulliganWindow _mulliganWindow;

		private BattleInfo _battleInfo;

		private BattleUI _battleUI;

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="battleInfo">バトル情報.</param>
		public void Initialize(BattleInfo battleInfo, BattleUI battleUI)
		{
			_battleInfo = battleInfo;
			_battleUI = battleUI;

			_mulliganWindow.onMulliganSelected += _onMulliganSelected;
			// The flag passed here is true when the attacking side's user is the local user.
			_mulliganWindow.Initialize(_battleInfo.IsSelfUser(_battleInfo.AttackingSide.UserId));
		}

		/// <summary>
		/// マリガンの実行.
		/// </summary>
		public AnimationResult ExecuteMulligan()
		{
            // The caller waits on this result; it is completed only by the window's open callback
            // below.
            var result = new AnimationResult();
            List<uint> handCardIdList = _battleInfo.SelfUser.CardIdListInHand;
            _mulliganWindow.Open(handCardIdList, () =>
            {
                result.Done();
            });

            return result;
        }

		public void CloseMulliganWindow(Action onClosed)
		{
			_mulliganWindow.Close(onClosed);
		}

		/// <summary>
		/// This starts the coroutine and returns at once; the returned result completes when the
		/// coroutine finishes.
		/// </summary>
		public AnimationResult BeginPostMulliganProcess()
		{
			AnimationResult animationResult = new AnimationResult();
			base.StartCoroutine(this._PostMulliganProcess(animationResult));
			return animationResult;
		}
        /// <summary>
        /// マリガン後のカードの並び替え、マリガンウィンドウのハウスキーピング.
        /// </summary>
        /// <param name="result">The result.</param>
        private IEnumerator _PostMulliganProcess(AnimationResult result)
		{
            HandCardController handCardController = this._battleUI.GetHandCardController();
			List<MulliganCard> mulliganCardList = this._mulliganWindow.GetMulliganCardList();
			// Sorts ascending by card id through unsigned subtraction cast to int: for ids 3 and
			// 5, 3-5 wraps to 4294967294, which casts to -2, so 3 sorts first.
			mulliganCardList.Sort((MulliganCard a, MulliganCard b) => (int)(a.UICard.CardId - b.UICard.CardId));
			// Waits until the hand controller has laid out the cards from the mulligan cards,
			// using the window's reposition duration.
			yield return handCardController.InitCardsByMulliganCardList(mulliganCardList, this._mulliganWindow.RepositionDuration);
			UnityEngine.Object.Destroy(this._mulliganWindow.CachedGameObject);
			result.Done();
			yield break;
		}

        /// <summary>
        /// マリガンカード選択コールバック.
        /// </summary>
        /// <param name="selectedMulliganCardList">Selected mulligan card list.</param>
        private void _onMulliganSelected(List<MulliganCard> selectedMulliganCardList)
        {
            // These are the ids of the cards the player chose to return, in selection list order.
            var selectedCardIdList = selectedMulliganCardList.ConvertAll(m => m.GetCardId()).ToArray();
            var drawCardIdList = SceneSingleton<BattleSceneController>.Instance.DoMulligan(_battleInfo.SelfUser.UserId, selectedCardIdList);

            // An empty draw list means no card is replaced, so the switch step ends at once with
            // no animation.
            if(drawCardIdList.Length == 0){
                _mulliganWindow.EndSwitchCard();
                return;
            }

            // Both counters are captured by every card's callbacks and shared between them:
            // drawCardIndex moves on each REPLACE_CARD event and counter on each animation end.
            int counter=0;
            int drawCardIndex = 0;
            foreach (var selectedMulliganCard in selectedMulliganCardList) {
                selectedMulliganCard.StartReplaceAnimation();
                selectedMulliganCard.UICard.StartMulliganAnimation(UICard.MulliganAnimationTrigger.MulliganReplace, (eventName) =>
                    {
                        if(eventName.Equals("REPLACE_CARD")){
                            // The card that changes is picked by how many REPLACE_CARD events have
                            // fired, not by which card's animation fired; with selected A, B and
                            // drawn [x, y], the first event turns A into x and the second turns B
                            // into y.
                            _ChangeCard(drawCardIndex,selectedMulliganCardList,drawCardIdList);
                            ++drawCardIndex;
                        }
                    },()=>{
                        ++counter;
                        // EndSwitchCard runs only once every selected card has finished its
                        // animation.
                        if(counter >= selectedMulliganCardList.Count){
                            _mulliganWindow.EndSwitchCard();
                        }
                    });
            }
        }
        /// <summary>
        /// カード入れ替え.
        /// </summary>
        /// <param name="drawCardIndex">Draw card index.</param>
        /// <param name="selectedMulliganCardList">Selected mulligan card list.</param>
        /// <param name="drawCardIdList">Draw card identifier list.</param>
        private void _ChangeCard(int drawCardIndex, List<MulliganCard> selectedMulliganCardList, uint[] drawCardIdList)
        {
            // drawCardIdList must hold at least as many ids as there are selected cards, or this
            // index goes out of range.
            MulliganCard selectedMulliganCard = selectedMulliganCardList[drawCardIndex];
            uint newCardId = drawCardIdList[drawCardIndex];
            selectedMulliganCard.UICard.ChangeCard(newCardId);
        }
	}
}
