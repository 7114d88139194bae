/*
 * Gives ArenaVarious entries the shared master base class; both constructors only forward a list
 * or dictionary, and CloneRaw copies by rebuilding from this master's own ToDict output.
 */
using System.Collections.Generic;
using Mana.Model;
using UnityEngine.Scripting;
using Mana.Model.Arena;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// ArenaVariousマスタをアクセスするためのクラス。
	/// </summary>
	public class ArenaVariousMaster : MasterDaoBase<ArenaVariousMasterEntry>
	{
		public ArenaVariousMaster(System.Collections.IList list) : base(list)
		{

		}

		public ArenaVariousMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new ArenaVariousMaster( this.ToDict() );
		}
	}
}
