/*
 * Records a unit as the source of a battle log entry, with a snapshot of its identity and stats
 * taken when it is built. Two convenience constructors feed the full one: one works from a card
 * definition and the other from a card in play using its current values. Nothing in the class
 * changes these values afterwards.
 */
using System;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Source
{
	public class UnitSource : BattleLogSourceBase
	{
		/// <summary>
		/// A card definition has no in-play copy, so SequentialCardId is 0 and both Life and
		/// MaxLife take the base Toughness.
		/// </summary>
		public UnitSource(LogType logType, OwnerType ownerType, CardInfo cardInfo)
			: this(logType, ownerType, 0u, cardInfo.ID, cardInfo.Power, cardInfo.Toughness, cardInfo.Toughness, cardInfo.HasTaunt, cardInfo)
		{
		}

		public UnitSource(LogType logType, OwnerType ownerType, UserCard userCard)
			: this(logType, ownerType, userCard.SequentialCardId, userCard.CardId, userCard.GetCurrentPower(), userCard.GetCurrentLife(), userCard.GetCurrentMaxLife(), userCard.HasTaunt(), userCard.CardInfo)
		{
		}

		public UnitSource(LogType logType, OwnerType ownerType, uint sequentialCardId, uint cardId, uint power, uint life, uint maxLife, bool hasTaunt, CardInfo cardInfo)
			: base(logType, ownerType)
		{
			SequentialCardId = sequentialCardId;
			CardId = cardId;
			Power = power;
			Life = life;
			MaxLife = maxLife;
			HasTaunt = hasTaunt;
			// Death rattle takes priority: a card with both flags gets DeathRattle, a card with
			// only a trigger ability gets Common, and any other card gets None.
			TriggerIconType = ((!cardInfo.HasDeathRattle) ? (cardInfo.HasTriggerAbility ? TriggerIconType.Common : TriggerIconType.None) : TriggerIconType.DeathRattle);
		}

		public uint SequentialCardId { get; private set; }

		public uint CardId { get; private set; }

		public uint Power { get; private set; }

		public uint Life { get; private set; }

		public uint MaxLife { get; private set; }

		public bool HasTaunt { get; private set; }

		public TriggerIconType TriggerIconType { get; private set; }

		public override string ToString()
		{
			return $"[UnitSource LogType={base.LogType}, OwnerType={base.OwnerType}, Value={Value}, ValueType={base.ValueType}, ResultType={base.ResultType}, SequentialCardId={SequentialCardId}, CardId={CardId}, Power={Power}, Life={Life}, MaxLife={MaxLife}, HasTaunt={HasTaunt}, TriggerIconType={TriggerIconType}]";
		}
	}
}
