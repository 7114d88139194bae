/*
 * Names a terrain card as a battle log target by its CardId alone, while the base class holds the
 * value, value type and result.
 */
using Mana.Model.Card;

namespace Mana.Model.Battle.BattleLog.Target
{
	public class TerrainTarget : BattleLogTargetBase
	{
		public TerrainTarget(OwnerType ownerType, UserCard userCard)
			: base(ownerType)
		{
			CardId = userCard.CardId;
		}

		public uint CardId { get; private set; }

		public override string ToString()
		{
			return $"[TerrainTarget OwnerType={base.OwnerType}, Value={base.Value}, ValueType={base.ValueType}, ResultType={base.ResultType}, CardId={CardId}]";
		}
	}
}
