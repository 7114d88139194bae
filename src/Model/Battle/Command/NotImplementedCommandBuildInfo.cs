/*
 * Build info with an empty command name, group id 0 and no parent log entry; it adds no fields.
 */
namespace Mana.Model.Battle.Command
{
	public class NotImplementedCommandBuildInfo : CommandBuildInfo
	{
		public NotImplementedCommandBuildInfo (CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo)
			: base(commandSource, string.Empty, battleInfo, battleTargetInfo)
		{
		}
	}
}
