using Mana.Model.Card;
using Mana.Resource;

namespace Mana.GameComponent.Common.UI.Card
{
	/// <summary>
	/// What the battle log calls: the card face with the power and life a unit had at that moment,
	/// colored against the printed values.
	/// </summary>
	public partial class CardCommon
	{
		public void SetCardStatus(CardInfo cardInfo, uint power, uint life, uint maxLife,
			ResourceManager.TextureType textureType, bool isAnimation = false, bool isValidDeckGuardianId = true)
		{
			SetCard(cardInfo, textureType, isAnimation, isValidDeckGuardianId);
			_SetText(_powerText, power.ToString());
			_SetText(_toughnessText, life.ToString());
			if (_powerText != null)
			{
				_powerText.color = CardUtil.GetPowerColor(power, cardInfo.Power);
			}
			if (_toughnessText != null)
			{
				_toughnessText.color = CardUtil.GetLifeColor(life, maxLife, cardInfo.Toughness);
			}
		}
	}
}
