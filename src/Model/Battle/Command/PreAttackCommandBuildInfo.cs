/*
 * Build info for the PreAttack command. It keeps the attacker's user id and field index as raw
 * values and does not look the user or card up.
 */
using Mana.Model.Card;
using Mana.Model.Battle.BattleLog;
using Mana.Model.Battle.Skill;

namespace Mana.Model.Battle.Command
{
	public class PreAttackCommandBuildInfo : CommandBuildInfo
	{
		public PreAttackCommandBuildInfo(CommandSource commandSource, uint attackerUserId, uint fieldIndex, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo) 
			: base(commandSource, CommandType.PreAttack.ToString(), battleInfo, battleTargetInfo)
		{
			AttackerUserId = attackerUserId;
			FieldIndex = fieldIndex;
		}

		public uint AttackerUserId { get; private set; }
		public uint FieldIndex { get; private set; }
	}
}
