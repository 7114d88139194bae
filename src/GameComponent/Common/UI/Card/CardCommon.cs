using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Card;
using Mana.Resource;

namespace Mana.GameComponent.Common.UI.Card
{
	/// <summary>
	/// The small face of a card: name, cost, power and toughness texts over the card art. Gray-out
	/// tints every graphic under it; normal color sets them back to white. Partial, so that other
	/// screens add the members they call in their own file.
	/// </summary>
	public partial class CardCommon : GameBehaviour
	{
		private static readonly Color _GRAYOUT_COLOR = new Color(0.5f, 0.5f, 0.5f, 1f);

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _costText;

		[SerializeField]
		private Text _powerText;

		[SerializeField]
		private Text _toughnessText;

		[SerializeField]
		private GameObject _invalidGuardianBadge;

		public CardInfo CardInfo { get; private set; }

		public ResourceManager.TextureType TextureType { get; private set; }

		public bool IsValidDeckGuardianId { get; private set; }

		public void SetCard(CardInfo cardInfo, ResourceManager.TextureType textureType, bool isAnimation = false, bool isValidDeckGuardianId = true)
		{
			CardInfo = cardInfo;
			TextureType = textureType;
			IsValidDeckGuardianId = isValidDeckGuardianId;
			_SetText(_nameText, cardInfo.Name);
			_SetText(_costText, cardInfo.Cost.ToString());
			_SetText(_powerText, cardInfo.Power.ToString());
			_SetText(_toughnessText, cardInfo.Toughness.ToString());
			if (_invalidGuardianBadge != null)
			{
				_invalidGuardianBadge.SetActive(!isValidDeckGuardianId);
			}
		}

		public void ChangeToGrayoutColor()
		{
			_SetColor(_GRAYOUT_COLOR);
		}

		public void ChangeToNormalColor()
		{
			_SetColor(Color.white);
		}

		private void _SetColor(Color color)
		{
			foreach (Graphic graphic in GetComponentsInChildren<Graphic>(true))
			{
				graphic.color = color;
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
