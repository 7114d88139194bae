using UnityEngine;

namespace Mana.GameComponent.Common.UI.Card
{
	/// <summary>
	/// Colors of a card's cost, power and life texts against the card's printed values: raised
	/// values show in the buff color, lowered ones (and damaged life) in the debuff color, printed
	/// ones in white.
	/// </summary>
	public static class CardUtil
	{
		public static readonly Color BUFF_COLOR = new Color(98.0f / 255.0f, 231.0f / 255.0f, 1.0f);
		public static readonly Color DEBUFF_COLOR = new Color(1.0f, 80.0f / 255.0f, 80.0f / 255.0f);
		public static readonly Color NORMAL_COLOR = Color.white;

		public static Color GetPowerColor(uint currentPower, uint basePower)
		{
			return _Compare(currentPower, basePower);
		}

		/// <summary>
		/// Damaged life (below the current maximum) shows as debuffed whatever the maximum is.
		/// </summary>
		public static Color GetLifeColor(uint currentLife, uint currentMaxLife, uint baseLife)
		{
			if (currentLife < currentMaxLife)
			{
				return DEBUFF_COLOR;
			}
			return _Compare(currentLife, baseLife);
		}

		/// <summary>
		/// A cheaper card is the buff, a dearer one the debuff.
		/// </summary>
		public static Color GetCostColor(uint currentCost, uint baseCost)
		{
			if (currentCost < baseCost)
			{
				return BUFF_COLOR;
			}
			if (currentCost > baseCost)
			{
				return DEBUFF_COLOR;
			}
			return NORMAL_COLOR;
		}

		private static Color _Compare(uint current, uint printed)
		{
			if (current > printed)
			{
				return BUFF_COLOR;
			}
			if (current < printed)
			{
				return DEBUFF_COLOR;
			}
			return NORMAL_COLOR;
		}
	}
}
