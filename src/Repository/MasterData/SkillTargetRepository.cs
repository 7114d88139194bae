/*
 * Builds SkillTargetModel objects from skill target master rows read through the base class's
 * GetEntry and GetAllEntries. CreateById and CreateAll both end in _CreateByEntry, a straight
 * column copy. GetByType searches a list that it fills from CreateAll whenever it finds that list
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mana.Dao.MasterData;
using Mana.Model.Battle.Skill;
using static Mana.Model.Config;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
	/// <summary>
	/// マスタデータリポジトリ
	/// </summary>
	public class SkillTargetRepository : MasterDaoRepositoryBase<SkillTargetMaster, SkillTargetMasterEntry, SkillTargetModel>, ISkillTargetRepository
	{
		/// <summary>
		/// Lazily filled cache for GetByType; while it is empty, the next GetByType call rebuilds
		/// it from CreateAll.
		/// </summary>
		private List<SkillTargetModel> _skillTargetModelList = new List<SkillTargetModel>();

		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public SkillTargetRepository()
		        : base()
		{
		}

		/// <summary>
		/// ID指定のエンティティを取得
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>エンティティ</returns>
		public override SkillTargetModel CreateById(uint id)
		{
			if (id == 0)
			{
				return null;
			}

			// マスタのデータを取得
			SkillTargetMasterEntry daoEntry = GetEntry(id);

			// An ID absent from the master yields null rather than failing.
			if (daoEntry == null)
			{
				return null;
			}

			// エンティティを作成
			SkillTargetModel model = _CreateByEntry(daoEntry);

			return model;
		}

		/// <summary>
		/// 全件取得
		/// </summary>
		/// <returns>モデルリスト</returns>
		public override List<SkillTargetModel> CreateAll()
		{
			IEnumerable<SkillTargetMasterEntry> allEntry = GetAllEntries();

			// Entries are mapped directly without CreateById, so no ID 0 check applies and order
			// follows GetAllEntries.
			List<SkillTargetModel> skillTargetModelList = allEntry.Select((entry) =>
			{
				return _CreateByEntry(entry);
			}).ToList();

			return skillTargetModelList;
		}
		/// <summary>
		/// マスタデータのエンティティから、モデルの生成
		/// </summary>
		/// <param name="daoEntry">マスタデータ</param>
		/// <returns>モデル</returns>
		private SkillTargetModel _CreateByEntry(SkillTargetMasterEntry daoEntry)
		{
			SkillTargetModel builder = new SkillTargetModel(
			        daoEntry.ID,
			        daoEntry.Type,
			        daoEntry.Select,
			        daoEntry.Side,
			        daoEntry.Place,
			        daoEntry.IsUnit,
			        daoEntry.IsTerrain,
			        daoEntry.IsCell,
			        daoEntry.IsPlayer,
			        daoEntry.Num,
			        daoEntry.Condition,
			        daoEntry.Arg1,
			        daoEntry.Arg2,
			        daoEntry.Arg3,
			        daoEntry.Arg4,
			        daoEntry.Arg5,
			        daoEntry.Arg6
				);

			return builder;
		}

		/// <summary>
		/// ターゲットタイプで取得
		/// </summary>
		/// <param name="skillTargetType"> スキルターゲットタイプ</param>
		/// <returns>ターゲットモデル</returns>
		public SkillTargetModel GetByType(SkillTargetType skillTargetType)
		{
			if (_skillTargetModelList.Count == 0)
			{
				_skillTargetModelList = CreateAll();
			}

			// Returns the first cached model whose Type matches, so with duplicate types the
			// earliest entry wins; null when none matches.
			return _skillTargetModelList.FirstOrDefault((e) =>
			{
				return e.Type == skillTargetType;
			});
		}
	}
}
