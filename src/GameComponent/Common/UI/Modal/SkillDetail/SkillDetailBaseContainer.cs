/*
 * Fills one card entry in the skill detail list from a CardInfo. It shows or hides the stat
 * widgets by card kind, picks a type icon, and writes the name, stats and localized tribe line.
 * The description goes to a Hyphenation component on the description text.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.GameComponent.Common.UI.UGUICustom.Hyphenation;
using Mana.Framework.GameComponent;
using Mana.Model.Card;

namespace Mana.GameComponent.Common.UI.Modal.SkillDetail
{
	public class SkillDetailBaseContainer : GameBehaviour
	{
		[SerializeField] Text _nameText;
		[SerializeField] Text _descriptionText;
		[SerializeField] Text _powerNumText;
		[SerializeField] Text _hpNumText;
		[SerializeField] Text _costNumText;
        [SerializeField] Text _tribeText;

        [SerializeField] Image _powerIconImage;
		[SerializeField] Image _hpIconImage;
		[SerializeField] Image _costIconImage;
        [SerializeField] Image _cardTypeIconImage;

        [SerializeField] Sprite _creatureTypeSprite;
        [SerializeField] Sprite _spellTypeSprite;

        Hyphenation _descriptionTextHyphenation;
		/// <summary>
		/// Looks up the Hyphenation component on the description text on first use and keeps it, so
		/// later reads return the cached instance.
		/// </summary>
		Hyphenation _DescriptionTextHyphenation
		{
			get
			{
				if( _descriptionTextHyphenation == null )
				{
					_descriptionTextHyphenation = _descriptionText.GetComponent<Hyphenation>();
				}
				return _descriptionTextHyphenation;
			}
		}

        public void Initialize(CardInfo cardInfo)
		{
			_powerIconImage.gameObject.SetActive(cardInfo.IsCreature());
			_powerNumText.gameObject.SetActive(cardInfo.IsCreature());
			_hpIconImage.gameObject.SetActive(cardInfo.IsCreature());
			_hpNumText.gameObject.SetActive(cardInfo.IsCreature());
			// Cost shows for every card that is not terrain, while power and toughness show only
			// for creatures.
			_costNumText.gameObject.SetActive(!cardInfo.IsTerrain());
            _tribeText.gameObject.SetActive(cardInfo.IsVisibleTribe);

            // Creatures get the creature sprite and sorceries the spell sprite. Any other kind
            // leaves the sprite null, which hides the icon below.
            Sprite cardTypeSprite = null;
            if (cardInfo.IsCreature())
            {
                cardTypeSprite = _creatureTypeSprite;
            }
            else if (cardInfo.IsSorcery())
            {
                cardTypeSprite = _spellTypeSprite;
            }
            _cardTypeIconImage.gameObject.SetActive(cardTypeSprite != null);
            _cardTypeIconImage.sprite = cardTypeSprite;

			_nameText.text = cardInfo.Name;
			// Stat texts are written even when their widgets are hidden, so a reused container
			// always holds this card's values.
			_powerNumText.text = cardInfo.Power.ToString();
			_hpNumText.text = cardInfo.Toughness.ToString();
			_costNumText.text = cardInfo.Cost.ToString();
            _tribeText.text = GameSingleton<LocalizationManager>.Instance.GetText($"COMMON_CARD_TRIBE_TITLE", cardInfo.TribeName);

            // The description goes through the Hyphenation component rather than straight into the
            // Text.
            _DescriptionTextHyphenation.SetText(cardInfo.Description);
		}
	}
}
