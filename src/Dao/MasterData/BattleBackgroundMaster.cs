/*
 * Gives BattleBackground entries the shared master base class; the constructors only forward a
 * list or dictionary, and CloneRaw copies by rebuilding from this master's ToDict output.
 */
using System.Collections.Generic;
using Mana.Model;
using UnityEngine.Scripting;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// BattleBackgroundマスタをアクセスするためのクラス。
	/// </summary>
	public class BattleBackgroundMaster : MasterDaoBase<BattleBackgroundMasterEntry>
	{
		public BattleBackgroundMaster(System.Collections.IList list) : base(list)
		{

		}

		public BattleBackgroundMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new BattleBackgroundMaster( this.ToDict() );
		}
	}
}
