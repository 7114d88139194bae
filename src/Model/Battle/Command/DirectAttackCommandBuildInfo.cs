/*
 * Describes a direct attack. It resolves the attacking user and that user's creature card from the
 * given user id and field index while it is being constructed.
 */
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class DirectAttackCommandBuildInfo : CommandBuildInfo
	{
		public DirectAttackCommandBuildInfo(CommandSource commandSource, uint attackerUserId, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, uint fieldIndex) : base(commandSource, CommandType.DirectAttack.ToString(), battleInfo, battleTargetInfo)
		{
			// Both lookups run only here, so they reflect the battle state at the time of
			// construction.
			AttackerUser = battleInfo.GetUserByUserId(attackerUserId);
			AttackerUserCard = AttackerUser.GetCreatureUserCardByFieldIndex(fieldIndex);
		}

		public BattleUser AttackerUser { get; private set; }
		public UserCard AttackerUserCard { get; private set; }
	}
}
