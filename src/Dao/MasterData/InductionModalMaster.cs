/*
 * Collection of InductionModalMasterEntry records, built from a list or a dictionary. CloneRaw
 * copies it by passing ToDict's output to the dictionary constructor.
 */
using TeldaRel.Transaction;
using System.Collections;

namespace Mana.Dao.MasterData
{
public class InductionModalMaster : MasterDaoBase<InductionModalMasterEntry>
{
	public InductionModalMaster(IList list) : base(list)
	{
	}

	public InductionModalMaster(IDictionary dict) : base(dict)
	{ }

	[UnityEngine.Scripting.Preserve]
	public override TeldaRel.Transaction.Dao CloneRaw()
	{
		return new InductionModalMaster(ToDict());
	}
}
}
