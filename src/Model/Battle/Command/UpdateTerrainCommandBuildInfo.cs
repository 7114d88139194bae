using System.Collections.Generic;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
	/// <summary>
	/// Both properties can only be set by subclasses.
	/// </summary>
	public class UpdateTerrainCommandBuildInfo : CommandBuildInfo
	{
		public List<CardInfo> CreateCardInfoList { get; protected set; }
		public uint SkillAnimationID { get; protected set; }
	}
}
