/*
 * Master table of RankMasterEntry records; CloneRaw copies it by building a new instance from its
 * ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMaster : MasterDaoBase<RankMasterEntry>
	{
		public RankMaster(IList list) : base(list)
		{
		}

		public RankMaster(IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new RankMaster(this.ToDict());
		}
	}
}
