/*
 * Renders one card in the deck selection view: a spawned card face plus overlay badges for the
 * owned count, the deck limit, the dust cost, and footers for stacked copies. Initialize spawns
 * the card face on its first call and hides the footers and the count and limit containers. Later
 * calls only swap the card, so the other methods expect Initialize to have run. Callers toggle
 * each badge with its Show and Hide pair and switch the graphics between the grayout material and
 * the normal material.
 */
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.Card;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Deck.UI.DeckSelect
{
	public class DeckCard : GameBehaviour
	{
        public enum DeckCardAnimationTrigger
        {
            Back,
            BackToFront,
        }

        private const int _FOOTER_DISPLAY_NUM_THRESHOLD = 2;

        [SerializeField]
		private Image _cardFooter2nd;

		[SerializeField]
		private Image _cardFooter3rd;

		[SerializeField]
		private GameObject _cardNumContainerGameObject;

		[SerializeField]
        private Graphic _cardNumGraphic;

		[SerializeField]
		private Text _cardNumText;

        [SerializeField]
        private GameObject _cardLimitContainerGameObject;

        [SerializeField]
        private Graphic _cardLimitGraphic;

        [SerializeField]
        private Text _cardLimitText;

		[SerializeField]
		private GameObject _cardCommonPrefab;

		[SerializeField]
		private Transform _cardCommonTransform;

		[SerializeField]
		private Transform _cardCommonScalarTransform;

		[SerializeField]
		private GameObject _cardNumIconContainerGameObject;

		[SerializeField]
        private Graphic _cardNumIconGraphic;

		[SerializeField]
		private Text _cardNumIconText;

        [SerializeField]
        private Material _grayoutMaterial;

        [SerializeField]
        private GameObject _dustNumForBuyContainerGameObject;

        [SerializeField]
        private Text _dustNumForBuyText;

        [SerializeField]
		private AnimatorHandler _animatorHandler;

		private CardCommon _cardCommon;

		/// <summary>
		/// Filled once with the two footer objects in order, and SetOverlap indexes them by
		/// position.
		/// </summary>
		private List<GameObject> _cardFooterGameObjectList = new List<GameObject>();

        private CanvasGroup _canvasGroup;

		private CardInfo _cardInfo;
        public CardInfo CardInfo
        {
            get
            {
                return _cardInfo;
            }
        }

		public void Initialize(CardInfo cardInfo, bool isValidDeckGuardianId)
		{
			// Guards one-time setup, so calling Initialize again for another card reuses the
			// existing card face instead of spawning a second one.
			if (_cardCommon == null)
			{
				_cardCommon = CommonUITools.SpawnPrefab<CardCommon>(_cardCommonPrefab, _cardCommonTransform, false);
                _canvasGroup = _cardCommon.GetComponent<CanvasGroup>();
                _cardFooterGameObjectList.Add(_cardFooter2nd.gameObject);
				_cardFooterGameObjectList.Add(_cardFooter3rd.gameObject);
				_cardFooterGameObjectList.ForEach(delegate (GameObject go)
				{
				    go.SetActive(false);
				});
				_cardNumContainerGameObject.SetActive(false);
                _cardLimitContainerGameObject.SetActive(false);
            }
            _cardInfo = cardInfo;
			_cardCommon.SetCard(cardInfo, ResourceManager.TextureType.CardSmall, false, isValidDeckGuardianId);
		}

		public void PlayAnimation(DeckCardAnimationTrigger trigger, Action onAnimationEnd = null)
		{
			// The enum member's name is the string handed to the animator handler, so renaming a
			// member changes what is played.
			_animatorHandler.Play(trigger.ToString(), onAnimationEnd, false);
		}

		/// <summary>
		/// With the threshold of 2, a cardNum of 1 shows no footer, 2 shows _cardFooter2nd, and 3
		/// or more shows both; before Initialize fills the list, nothing happens.
		/// </summary>
		public void SetOverlap(int cardNum)
		{
			for (int i = 0; i < _cardFooterGameObjectList.Count; i++)
			{
				if (cardNum >= i + _FOOTER_DISPLAY_NUM_THRESHOLD)
				{
					_cardFooterGameObjectList[i].SetActive(true);
				}
				else
				{
					_cardFooterGameObjectList[i].SetActive(false);
				}
			}
		}

		public void ShowNumText(int cardNum)
		{
			_cardNumContainerGameObject.SetActive(true);
			// The count is the format argument of the localized text; ShowCardNumIcon uses the
			// same key for its icon badge.
			_cardNumText.text = LocalizationManager.Instance.GetText("COMMON_HAVE_CARD_NUM", new object[]
			{
				cardNum
			});
		}

        public void ChangeNumTextColor(Color color)
        {
            _cardNumText.color = color;
        }

		public void HideNumText()
		{
			_cardNumContainerGameObject.SetActive(false);
		}

        public void ShowNumLimit()
        {
            _cardLimitContainerGameObject.SetActive(true);
        }

        public void HideNumLimit()
        {
            _cardLimitContainerGameObject.SetActive(false);
        }

        public void SetNumLimitText(string numLimitText)
        {
            _cardLimitText.text = numLimitText;
        }

		public void ShowCardNumIcon(int cardNum)
		{
			_cardNumIconContainerGameObject.SetActive(true);
			_cardNumIconText.text = LocalizationManager.Instance.GetText("COMMON_HAVE_CARD_NUM", new object[]
			{
				cardNum
			});
		}

		public void HideCardNumIcon()
		{
			_cardNumIconContainerGameObject.SetActive(false);
		}

        public void ShowDustNum(int dustNum)
        {
            _dustNumForBuyContainerGameObject.SetActive(true);
            // Uses the same thousands grouping as the dust total, e.g. 1500 becomes "1,500".
            _dustNumForBuyText.text = dustNum.ToString("#,0");
        }

        public void HideDustNum()
        {
            _dustNumForBuyContainerGameObject.SetActive(false);
        }

        public void ChangeToGrayoutColor(bool isBanned = false)
        {
            // The count and icon graphics always gray out, but the limit badge grays out only when
            // isBanned is true.
            _cardNumGraphic.material = _grayoutMaterial;
            _cardNumIconGraphic.material = _grayoutMaterial;
            if(isBanned == true)
            {
                _cardLimitGraphic.material = _grayoutMaterial;
            }
            _cardCommon.ChangeToGrayoutColor();
        }

        public void ChangeToNormalColor()
        {
            // A null material makes the Graphic fall back to its default material; the limit badge
            // is reset here even though grayout changes it only for banned cards.
            _cardNumGraphic.material = null;
            _cardLimitGraphic.material = null;
            _cardNumIconGraphic.material = null;
            _cardCommon.ChangeToNormalColor();
        }
	}
}
