/*
 * Base for a deck selection slot that owns one DeckCard and holds the counts a subclass needs to
 * draw it. Initialize stores the card, the deck and status counts, the possession count and the
 * card's deck maximum, then calls the abstract UpdateView so the subclass renders from those fresh
 * values.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Model.Card;
using System;
using UnityEngine;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
	public abstract class DeckCardContainerBase : GameBehaviour
	{
		[SerializeField]
		protected GameObject _deckCardPrefab;

		[SerializeField]
		protected UIGameButton _uiGameButton;

		[SerializeField]
		protected Transform _deckCardParentTransform;

		[SerializeField]
		protected float _cardScale = 1f;

		protected DeckCard _deckCard;

		protected int _cardNumInDeck;

		protected int _cardStatusNumInDeck;

		protected int _maxNumInDeck;

		protected int _numInPossession;

		protected bool _isValidDeckGuardianId;

		/// <summary>
		/// Zero marks the scale as not yet captured; the first Initialize records it, so repeated
		/// calls scale from the original, e.g. 1 × 0.8 stays 0.8 instead of shrinking to 0.64.
		/// </summary>
		private Vector3 _originalCardScale = Vector3.zero;

		public CardInfo CardInfo
		{
			get
			{
				// Reads the field rather than the lazy getter, so Initialize or PlayAnimation must
				// have spawned the card first.
				return _deckCard.CardInfo;
			}
		}

		public int CardNumInDeck
		{
			get
			{
				return _cardNumInDeck;
			}
		}

		public int CardStatusNumInDeck
		{
			get
			{
				return _cardStatusNumInDeck;
			}
		}

		protected DeckCard _DeckCard
		{
			get
			{
				if (_deckCard == null)
				{
					_deckCard = CommonUITools.SpawnPrefab<DeckCard>(_deckCardPrefab, _deckCardParentTransform, true);
				}
				return _deckCard;
			}
		}

		public void Initialize(CardInfo cardInfo, int cardNumInDeck, int cardStatusNumInDeck, int numInPossession, bool isValidDeckGuardianId)
		{
			if (_originalCardScale == Vector3.zero)
			{
				_originalCardScale = CachedTransform.localScale;
			}
			_DeckCard.Initialize(cardInfo, isValidDeckGuardianId);
			CachedTransform.localScale = _originalCardScale * _cardScale;
			_cardNumInDeck = cardNumInDeck;
			_cardStatusNumInDeck = cardStatusNumInDeck;
			_maxNumInDeck = cardInfo.MaxNumInDeck;
			_numInPossession = numInPossession;
            _isValidDeckGuardianId = isValidDeckGuardianId;
            UpdateView();
		}

		public void PlayAnimation(DeckCard.DeckCardAnimationTrigger trigger, Action onAnimationEnd = null)
		{
			_DeckCard.PlayAnimation(trigger, onAnimationEnd);
		}

		public abstract void UpdateView();
	}
}
