/*
 * Master table of RankMatchRewardMasterEntry records; CloneRaw copies it by building a new
 * instance from its inherited ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMatchRewardMaster : MasterDaoBase<RankMatchRewardMasterEntry>
	{
		public RankMatchRewardMaster(IList list) : base(list)
		{
		}

		public RankMatchRewardMaster(IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new RankMatchRewardMaster(this.ToDict());
		}
	}
}
