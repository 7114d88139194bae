/*
 * Master table of RankMatchMasterEntry records; CloneRaw copies it by building a new instance from
 * its ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMatchMaster : MasterDaoBase<RankMatchMasterEntry>
	{
		public RankMatchMaster(IList list) : base(list)
		{
		}

		public RankMatchMaster(IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new RankMatchMaster(this.ToDict());
		}
	}
}
