/*
 * Represents one card in the mulligan hand: it wraps a spawned UICard and drives its animations
 * and sounds for drawing, selection, replacement and confirmation. Initialize must come first,
 * because it creates the CardInfo and the UICard that the other methods use. Each click flips
 * IsSelected, which the mulligan window later reads to pick the cards to replace.
 */
using System;
using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.GameComponent.Battle.UI;
using Mana.Repository;
using Mana.GameComponent.Common.Sound;
using Mana.GameComponent.Common.UI.TouchGuard;
using Mana.GameComponent.Common.UI;
using DG.Tweening;

namespace Mana.GameComponent.Battle.UI.Mulligan
{
	/// <summary>
	/// Awake calls GetComponent for AnimatorHandler, so this attribute ensures one is on the same
	/// object.
	/// </summary>
	[RequireComponent (typeof(AnimatorHandler))]
	public class MulliganCard : GameBehaviour
	{
		/// <summary>
		/// トリガー名
		/// </summary>
		private enum _Trigger
		{
			DrawCardFront,
			MulliganSelectStart,
			MulliganSelectEnd,
			MulliganReplace,
			TransformToHandCard
		}
		
		[SerializeField]
		private GameObject _uiCardPrefab;
		[SerializeField]
		private Transform _cardContainerTransform;
		/// <summary>
		/// This is how many seconds the DOMove tween in Show takes to slide the card into place;
		/// the default is 0.2.
		/// </summary>
		[SerializeField]
		private float _showCardDuration = 0.2f;

		private CardInfo _cardInfo;
		private AnimatorHandler _animatorHandler;

		/// <summary>
		/// This starts false, and only OnCardClicked changes it.
		/// </summary>
		public bool IsSelected {get; private set;}
		public UICard UICard {get; private set;}

		#region MonoBehaviour Method

		private void Awake()
		{
			_animatorHandler = GetComponent<AnimatorHandler> ();
		}
		
		#endregion
		
		#region Method

		public void Initialize(uint cardId)
		{
            _cardInfo = CardInfo.Create (cardId);

            UICard = CommonUITools.SpawnPrefab<UICard> (_uiCardPrefab, _cardContainerTransform);
            UICard.Initialize(cardId);
        }
		
		public void Show(Vector3 fromPosition)
		{
			// The card's current position is its resting place: it jumps to fromPosition and
			// tweens back there while the DrawCardFront animation plays.
			Vector3 cardPosition = CachedTransform.position;
            CachedTransform.position = fromPosition;
            CachedTransform.DOMove (cardPosition, _showCardDuration);
			_animatorHandler.Play (
				_Trigger.DrawCardFront.ToString (),
				delegate {
					// After the draw animation ends, the card starts its default mulligan loop and
					// the active glow.
					TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE (GameAudioManager.BankType.SE_Common, "bf_btl_mlgn_form");
                    UICard.StartMulliganAnimation (UICard.MulliganAnimationTrigger.MulliganDefaultLoop);
                    UICard.StartGlowAnimation (UICard.GlowAnimationTrigger.ActiveStart);
                });
		}

		public void StartReplaceAnimation()
		{
			TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE (GameAudioManager.BankType.SE_Common, "bf_btl_mlgn_choice3");
			_animatorHandler.Play (_Trigger.MulliganReplace.ToString ());
		}

		public void StartTransformToHandCardAnimation(Action onAnimationEnd)
		{
			_animatorHandler.Play (_Trigger.TransformToHandCard.ToString (), onAnimationEnd);
		}

		public uint GetCardId()
		{
			return _cardInfo.ID;
		}

		public void OnCardClicked()
		{
			// Each click flips the selection. Selecting switches the glow to ActiveEnd and
			// deselecting switches it back to ActiveStart, each with its own sound and animator
			// trigger.
			IsSelected = !IsSelected;
			if (IsSelected)
			{
				TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE (GameAudioManager.BankType.SE_Common, "bf_btl_mlgn_choice1");
				_animatorHandler.Play (_Trigger.MulliganSelectStart.ToString ());
				UICard.StartMulliganAnimation (UICard.MulliganAnimationTrigger.MulliganSelectStart);
                UICard.StartGlowAnimation (UICard.GlowAnimationTrigger.ActiveEnd);
			}
			else
			{
				TeldaRel.Singleton<GameAudioManager>.Instance.PlaySE (GameAudioManager.BankType.SE_Common, "bf_btl_mlgn_choice2");
				_animatorHandler.Play (_Trigger.MulliganSelectEnd.ToString ());
				UICard.StartMulliganAnimation (UICard.MulliganAnimationTrigger.MulliganSelectEnd);
                UICard.StartGlowAnimation (UICard.GlowAnimationTrigger.ActiveStart);
            }

			// タッチガードの防止
			GameSingleton<TouchGuardManager>.Instance.Clear (string.Empty);
		}

		public void FixCard (Action callback)
		{
            // The callback goes to the UICard's confirm animation, and the window counts these
            // callbacks to know when every card is done.
            UICard.StartMulliganAnimation (UICard.MulliganAnimationTrigger.MulliganReplacedConfirm, null, callback);
            UICard.StartGlowAnimation (UICard.GlowAnimationTrigger.MulliganConfirm);
        }

        public void ResetMulliganEffect()
        {
            // This sets the same glow trigger as a selected card; it is used on cards left
            // unselected when the mulligan runs.
            UICard.StartGlowAnimation (UICard.GlowAnimationTrigger.ActiveEnd);
        }
		#endregion
	}
}
