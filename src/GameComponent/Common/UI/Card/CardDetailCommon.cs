using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;

namespace Mana.GameComponent.Common.UI.Card
{
	/// <summary>
	/// The large face of a card in the detail windows: name, cost, power, toughness and
	/// description. A click on the card as a whole and a click on its description are told by
	/// events; the glow plays through the animator handler by the trigger's name. Partial, so
	/// that other screens add the members they call in their own file.
	/// </summary>
	public partial class CardDetailCommon : GameBehaviour
	{
		public enum GlowAnimationTrigger
		{
			SelectStart,
			SelectEnd,
		}

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _costText;

		[SerializeField]
		private Text _powerText;

		[SerializeField]
		private Text _toughnessText;

		[SerializeField]
		private Text _descriptionText;

		[SerializeField]
		private Button _wholeCardAreaButton;

		[SerializeField]
		private Button _descriptionAreaButton;

		[SerializeField]
		private AnimatorHandler _glowAnimatorHandler;

		public event Action onWholeCardAreaClicked = delegate { };

		public event Action onDescriptionAreaClicked = delegate { };

		public CardInfo CardInfo { get; private set; }

		public ResourceManager.TextureType TextureType { get; private set; }

		public bool IsValidDeckGuardianId { get; private set; }

		private bool _isButtonBound;

		public void SetCard(CardInfo cardInfo, ResourceManager.TextureType textureType, bool isValidDeckGuardianId = true, bool isCutoutVisible = false)
		{
			_BindButtons();
			CardInfo = cardInfo;
			TextureType = textureType;
			IsValidDeckGuardianId = isValidDeckGuardianId;
			_SetText(_nameText, cardInfo.Name);
			_SetText(_descriptionText, cardInfo.Description);
			SetCost((int)cardInfo.Cost, Color.white);
			SetPower((int)cardInfo.Power, Color.white);
			SetToughness((int)cardInfo.Toughness, Color.white);
		}

		public void SetCost(int cost, Color color)
		{
			_SetNumber(_costText, cost, color);
		}

		public void SetPower(int power, Color color)
		{
			_SetNumber(_powerText, power, color);
		}

		public void SetToughness(int toughness, Color color)
		{
			_SetNumber(_toughnessText, toughness, color);
		}

		public void PlayGlowAnimation(GlowAnimationTrigger trigger, Action endCallback = null)
		{
			if (_glowAnimatorHandler == null)
			{
				if (endCallback != null) { endCallback(); }
				return;
			}
			_glowAnimatorHandler.Play(trigger.ToString(), endCallback, false);
		}

		/// <summary>Called by the whole card area's button.</summary>
		public void OnWholeCardAreaClicked()
		{
			onWholeCardAreaClicked();
		}

		/// <summary>Called by the description area's button.</summary>
		public void OnDescriptionAreaClicked()
		{
			onDescriptionAreaClicked();
		}

		private void _BindButtons()
		{
			if (_isButtonBound)
			{
				return;
			}
			_isButtonBound = true;
			if (_wholeCardAreaButton != null)
			{
				_wholeCardAreaButton.onClick.AddListener(OnWholeCardAreaClicked);
			}
			if (_descriptionAreaButton != null)
			{
				_descriptionAreaButton.onClick.AddListener(OnDescriptionAreaClicked);
			}
		}

		private static void _SetNumber(Text text, int value, Color color)
		{
			if (text != null)
			{
				text.text = value.ToString();
				text.color = color;
			}
		}

		private static void _SetText(Text text, string value)
		{
			if (text != null)
			{
				text.text = value;
			}
		}
	}
}
