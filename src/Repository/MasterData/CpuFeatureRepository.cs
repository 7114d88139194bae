/*
 * Builds CpuFeatureModel objects from the CPU feature master table, using lookups inherited from
 * MasterDaoRepositoryBase. Each model is a set of paired player and CPU coefficients for life,
 * hand, board unit count, board total stats and board lines.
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
	/// Cpu戦特徴のマスタリポジトリ
	/// </summary>
	public class CpuFeatureRepository : MasterDaoRepositoryBase<CpuFeatureMaster, CpuFeatureMasterEntry, CpuFeatureModel>
	{
		public CpuFeatureRepository()
		{
		}

		/// <summary>
		/// IDから作成
		/// </summary>
		public override CpuFeatureModel CreateById(uint id)
		{
			if(id == 0)
				return null;
						
			var entry = GetEntry(id);
			// A missing entry returns null, the same as ID 0.
			if (entry == null) return null;			
			
			return this._CreateByEntry(entry);
		}


		/// <summary>
		/// 全ての要素を取得
		/// </summary>
		public override List<CpuFeatureModel> CreateAll()
		{
			// Maps every entry straight through _CreateByEntry without the ID 0 check.
			return GetAllEntries().Select(entry => this._CreateByEntry(entry)).ToList();
		}

		/// <summary>
		/// Entryから作成
		/// </summary>
		private CpuFeatureModel _CreateByEntry(CpuFeatureMasterEntry daoEntry)
		{
			// Player and CPU coefficients alternate in the argument list, and their order must
			// match the CpuFeatureModel constructor.
			var model = new CpuFeatureModel(daoEntry.ID, daoEntry.PlayerLifeCoefficient, daoEntry.CpuLifeCoefficient, daoEntry.PlayerHandCoefficient, daoEntry.CpuHandCoefficient, daoEntry.PlayerBoardUnitNumCoefficient, daoEntry.CpuBoardUnitNumCoefficient, daoEntry.PlayerBoardTotalStatsCoefficient, daoEntry.CpuBoardTotalStatsCoefficient, daoEntry.PlayerBoardLineCoefficient, daoEntry.CpuBoardLineCoefficient);
			return model;
		}
	}
}
