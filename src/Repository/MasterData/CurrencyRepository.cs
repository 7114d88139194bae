/*
 * Builds CurrencyModel objects, each holding a name, description and maximum count, from the
 * currency master table. It uses lookups inherited from MasterDaoRepositoryBase, and CreateById
 * and CreateAll share _CreateByEntry.
 */
using System.Collections.Generic;
using System.Linq;

using Mana.Dao;
using Mana.Dao.MasterData;
using Mana.MasterContext;
using static Mana.Model.Config;
using Mana.Model.MasterData;

using UniRx;

namespace Mana.Repository.MasterData
{
	/// <summary>
	/// 所持額のマスタリポジトリ
	/// </summary>
	public class CurrencyRepository : MasterDaoRepositoryBase<CurrencyMaster, CurrencyMasterEntry, CurrencyModel>
	{
		public CurrencyRepository()
		{
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CurrencyModel CreateById(uint id)
		{
			// ID 0 and an unknown ID both return null, so callers must check for it.
			if(id == 0)
				return null;
						
			var entry = GetEntry(id);
			if (entry == null) return null;			
			
			return this._CreateByEntry(entry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CurrencyModel> CreateAll()
		{
			// Maps every entry directly, including one with ID 0.
			return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
		}

		/// <summary>
		/// Entryから作成
		/// </summary>
		private CurrencyModel _CreateByEntry(CurrencyMasterEntry daoEntry)
		{
			var model = new CurrencyModel(daoEntry.ID, daoEntry.Name, daoEntry.Description, daoEntry.MaxCount);
			return model;
		}
	}
}
