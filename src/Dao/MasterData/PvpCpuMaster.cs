/*
 * Master table of PvpCpuMasterEntry records; CloneRaw copies it by building a new instance from
 * its ToDict output.
 */
using TeldaRel.Transaction;
using System.Collections;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class PvpCpuMaster : MasterDaoBase<PvpCpuMasterEntry>
	{
		public PvpCpuMaster(IList list) : base(list)
		{
		}

		public PvpCpuMaster(IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new PvpCpuMaster(this.ToDict());
		}
	}
}
