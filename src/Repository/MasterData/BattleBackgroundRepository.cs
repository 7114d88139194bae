/*
 * Builds BattleBackgroundModel objects from the battle background master table, using the entry
 * lookups inherited from MasterDaoRepositoryBase, with no text table and no master context.
 * CreateById and CreateAll share _CreateByEntry. CreateAvailableBackgroundList picks only the
 * entries flagged IsRandomAvailable.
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
	/// 対戦背景のマスタリポジトリ
	/// </summary>
	public class BattleBackgroundRepository : MasterDaoRepositoryBase<BattleBackgroundMaster, BattleBackgroundMasterEntry, BattleBackgroundModel>
	{
		public BattleBackgroundRepository()
		{
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override BattleBackgroundModel CreateById(uint id)
		{
			if(id == 0)
				return null;
						
			var entry = GetEntry(id);
			// A missing entry returns null without any assertion, the same as ID 0.
			if (entry == null) return null;			
			
			return this._CreateByEntry(entry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<BattleBackgroundModel> CreateAll()
		{
			// Maps entries directly rather than through CreateById, so an entry with ID 0 still
			// becomes a model here.
			return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
		}

		/// <summary>
		/// Entryから作成
		/// </summary>
		private BattleBackgroundModel _CreateByEntry(BattleBackgroundMasterEntry daoEntry)
		{
			var model = new BattleBackgroundModel(daoEntry.ID, daoEntry.BackgroundId, daoEntry.BgmName, daoEntry.IsRandomAvailable);
			return model;
		}

		/// <summary>
		/// 有効な対戦背景リストを作成
		/// </summary>
		public List<BattleBackgroundModel> CreateAvailableBackgroundList()
		{
			var entries = GetAllMatchedEntry((instance) => instance.IsRandomAvailable);
			
			// Each matched entry is rebuilt through CreateById, so one with ID 0 would appear as
			// null in the list.
			return entries.Select(entry => CreateById(entry.ID)).ToList();
		}
	}
}
