/*
 * Builds CpuManualAIModel objects from the manual AI master table, using lookups inherited from
 * MasterDaoRepositoryBase. Each model is a per-turn CPU action keyed by AI logic ID and turn
 * number, with a card, field index and choice targets. CreateByAILogicId collects every entry of
 * one AI logic, for example all rows whose AILogicId is 7.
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
	/// CpuマニュアルAIのマスタリポジトリ
	/// </summary>
	public class CpuManualAIRepository : MasterDaoRepositoryBase<CpuManualAIMaster, CpuManualAIMasterEntry, CpuManualAIModel>
	{
		public CpuManualAIRepository()
		{
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CpuManualAIModel CreateById(uint id)
		{
			if(id == 0)
				return null;
						
			var entry = GetEntry(id);
			// Missing entries return null without an assertion.
			if (entry == null) return null;			
			
			return this._CreateByEntry(entry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CpuManualAIModel> CreateAll()
		{
			return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
		}

		/// <summary>
		/// Entryから作成
		/// </summary>
		private CpuManualAIModel _CreateByEntry(CpuManualAIMasterEntry daoEntry)
		{
			var model = new CpuManualAIModel(daoEntry.ID, daoEntry.AILogicId, daoEntry.TurnNum, daoEntry.ManualAIType, daoEntry.CardId, daoEntry.FieldIndex, daoEntry.DropTargetType, daoEntry.ChoiceSideType, daoEntry.ChoiceTargetType, daoEntry.ChoiceIndex, daoEntry.Value);
			return model;
		}

		/// <summary>
		/// AILogId指定での生成用のメソッド
		/// </summary>
		public List<CpuManualAIModel> CreateByAILogicId(uint aiLogicId)
		{
			// The predicate keeps entries whose AILogicId equals the argument.
			var entries = GetAllMatchedEntry((instance) => instance.AILogicId == aiLogicId);
			
			// Each match is rebuilt through CreateById, so an entry with ID 0 would appear as
			// null.
			return entries.Select(entry => CreateById(entry.ID)).ToList();
		}
	}
}
