/*
 * Carries a terrain card and an optional skill animation id into a build info whose command name
 * is fixed to CreateTerrain.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Places a terrain card at the target cell (CreateTerrain command).
	/// </summary>
	public class CreateTerrainCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// Only the card is required; the group id, log data and animation id default to 0, null
		/// and 0.
		/// </summary>
		public CreateTerrainCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, CardInfo cardInfo, uint groupId = 0, BattleLogData battleLogData = null, uint skillAnimationID = 0)
			: base(commandSource, CommandType.CreateTerrain.ToString(), battleInfo, battleTargetInfo, groupId, battleLogData)
		{
			CardInfo = cardInfo;
			SkillAnimationID = skillAnimationID;
		}

		public CardInfo CardInfo { get; private set; }

		public uint SkillAnimationID { get; private set; }
	}
}
