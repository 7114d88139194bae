/*
 * Gives Banner entries the shared master base class; the constructors only forward their list or
 * dictionary, and CloneRaw rebuilds a copy from ToDict.
 */
using System.Collections.Generic;
using Mana.Model;
using UnityEngine.Scripting;
using TeldaRel;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// Bannerマスタをアクセスするためのクラス。
	/// </summary>
	public class BannerMaster : MasterDaoBase<BannerMasterEntry>
	{
		public BannerMaster(System.Collections.IList list) : base(list)
		{

		}

		public BannerMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}

		[Preserve]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			return new BannerMaster( this.ToDict() );
		}
	}
}
