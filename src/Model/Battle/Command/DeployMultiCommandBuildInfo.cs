/*
 * Carries what the DeployMulti command needs to place several cards at once: the card list, a
 * summon flag, a second target info for a choice and optional sequential card ids. It forwards the
 * parent log entry, and the group id stays 0.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;
using System.Collections.Generic;

namespace Mana.Model.Battle.Command
{
	public class DeployMultiCommandBuildInfo : CommandBuildInfo
	{
		/// <summary>
		/// isSummon defaults to false, and sequentialCardIdList may stay null.
		/// </summary>
		public DeployMultiCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleTargetInfo choiceBattleTargetInfo, BattleLogData parentBattleLogData, List<CardInfo> cardInfoList, bool isSummon = false, List<uint> sequentialCardIdList = null) 
			: base(commandSource, CommandType.DeployMulti.ToString(), battleInfo, battleTargetInfo, parentBattleLogData : parentBattleLogData)
		{
			CardInfoList = cardInfoList;
			IsSummon = isSummon;
			ChoiceBattleTargetInfo = choiceBattleTargetInfo;
			SequentialCardIdList = sequentialCardIdList;
		}

		public List<CardInfo> CardInfoList { get; private set; }
		public bool IsSummon { get; private set; }
		public BattleTargetInfo ChoiceBattleTargetInfo { get; private set; }
		public List<uint> SequentialCardIdList { get; private set; }
	}
}
