/*
 * Builds CpuBattleModel objects, holding HP, AI logic, deck, guardian and match-rule settings for
 * a battle against the CPU, from the CPU battle master table. It uses the entry lookups inherited
 * from MasterDaoRepositoryBase, and CreateById and CreateAll both map entries through
 * _CreateByEntry.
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
	/// Cpu対戦のマスタリポジトリ
	/// </summary>
	public class CpuBattleRepository : MasterDaoRepositoryBase<CpuBattleMaster, CpuBattleMasterEntry, CpuBattleModel>
	{
		public CpuBattleRepository()
		{
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CpuBattleModel CreateById(uint id)
		{
			if(id == 0)
				return null;
						
			var entry = GetEntry(id);
			// A missing ID yields null rather than an assertion, so callers must check the result.
			if (entry == null) return null;			
			
			return this._CreateByEntry(entry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CpuBattleModel> CreateAll()
		{
			// Skips CreateById, so no entry is dropped for having ID 0.
			return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
		}

		/// <summary>
		/// Entryから作成
		/// </summary>
		private CpuBattleModel _CreateByEntry(CpuBattleMasterEntry daoEntry)
		{
			// Card ID lists, guardian IDs, match flags and BackgroundId are copied by position in
			// the constructor's order.
			var model = new CpuBattleModel(daoEntry.ID, daoEntry.PlayerHp, daoEntry.EnemyHp, daoEntry.AILogicType, daoEntry.AILogicId, daoEntry.EnemyCardIds, daoEntry.EnemyGuardianId, daoEntry.PlayerCardIds, daoEntry.PlayerGuardianId, daoEntry.OptionalEnemyName, daoEntry.OptionalEnemyAllianceId, daoEntry.IsPlayerDeckShuffle, daoEntry.IsEnemyDeckShuffle, daoEntry.IsFirstAttacker, daoEntry.HasTimeLimit, daoEntry.HasMulligan, daoEntry.HasMenu, daoEntry.HasGuardianChat, daoEntry.BackgroundId);
			return model;
		}
	}
}
