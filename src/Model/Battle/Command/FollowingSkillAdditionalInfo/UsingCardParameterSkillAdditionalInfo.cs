/*
 * Carries a card's cost, power and life to a following skill. The CardInfo constructor copies Cost
 * and Power and takes life from Toughness.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.Command.FollowingSkillAdditionalInfo
{
	public class UsingCardParameterSkillAdditionalInfo : FollowingSkillAdditionalInfoBase
	{
		/// <summary>
		/// Toughness is stored as Life.
		/// </summary>
		public UsingCardParameterSkillAdditionalInfo(CardInfo cardInfo)
			: this(cardInfo.Cost, cardInfo.Power, cardInfo.Toughness)
		{
		}

		public UsingCardParameterSkillAdditionalInfo(uint cost, uint power, uint life)
		{
			Cost = cost;
			Power = power;
			Life = life;
		}

		public uint Cost { get; private set; }
		public uint Power { get; private set; }
		public uint Life { get; private set; }
	}
}
