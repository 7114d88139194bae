/*
 * Build info for changing terrain with a list of card definitions to create and an animation id
 * that defaults to 0. The single-card constructor wraps its card in a one-item list, so
 * CreateCardInfoList is a list whichever constructor is used.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class UpdateTerrainCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// With one card in the list, every target cell gets that card.
		/// </summary>
		public UpdateTerrainCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, CardInfo createCardInfo, uint skillAnimationID = 0)
			: this(commandSource, battleInfo, battleTargetInfo, battleLogData, new List<CardInfo> { createCardInfo }, skillAnimationID)
		{
		}

		/// <summary>
		/// Each target cell gets one of the cards, picked at random.
		/// </summary>
		public UpdateTerrainCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData, List<CardInfo> createCardInfoList, uint skillAnimationID = 0)
			: base(commandSource, CommandType.UpdateTerrain.ToString(), battleInfo, battleTargetInfo, 0, battleLogData)
		{
			CreateCardInfoList = createCardInfoList;
			SkillAnimationID = skillAnimationID;
		}


		/// <summary>
		/// Kept as passed, without a copy, so later changes to the caller's list show here.
		/// </summary>
		public List<CardInfo> CreateCardInfoList { get; protected set; }
		public uint SkillAnimationID { get; protected set; }
	}
}
