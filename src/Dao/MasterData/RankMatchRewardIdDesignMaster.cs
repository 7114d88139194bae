/*
 * Master table of RankMatchRewardIdDesignMasterEntry records; CloneRaw copies it by building a new
 * instance from its ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMatchRewardIdDesignMaster : MasterDaoBase<RankMatchRewardIdDesignMasterEntry>
	{
		public RankMatchRewardIdDesignMaster(IList list) : base(list)
		{
		}

		public RankMatchRewardIdDesignMaster(IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new RankMatchRewardIdDesignMaster(this.ToDict());
		}
	}
}
