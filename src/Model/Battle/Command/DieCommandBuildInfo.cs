/*
 * Lists the user cards for the Die command. It passes null as the target info, so BattleTargetInfo
 * is null for every instance.
 */
using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	public class DieCommandBuildInfo : CommandBuildInfo
	{
		public DieCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, List<UserCard> userCardList) : base(commandSource, CommandType.Die.ToString(), battleInfo, null)
		{
			UserCardList = userCardList;
		}

		public List<UserCard> UserCardList { get; private set; }
	}
}
