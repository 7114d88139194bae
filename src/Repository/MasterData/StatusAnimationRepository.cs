/*
 * Builds StatusAnimationModel objects, each holding an ID with its Start, Loop and End values,
 * from status animation master rows. The rows are read through the base class's GetEntry and
 * GetAllEntries. CreateById and CreateAll both end in _CreateByEntry, which copies the four
 * columns into the model constructor.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Dao.MasterData;
using static Mana.Model.Config;
using Mana.Model.MasterData;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// マスタデータリポジトリ
    /// </summary>
    public class StatusAnimationRepository : MasterDaoRepositoryBase<StatusAnimationMaster, StatusAnimationMasterEntry, StatusAnimationModel>
    {
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public StatusAnimationRepository()
            : base()
        {
        }

        /// <summary>
        /// ID指定のエンティティを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>エンティティ</returns>
        public override StatusAnimationModel CreateById(uint id)
        {
            // ID 0 yields null without reading the master.
            if (id == 0)
            {
                return null;
            }

            // マスタのデータを取得
            StatusAnimationMasterEntry daoEntry = GetEntry(id);

            // An ID missing from the master also yields null rather than failing.
            if (daoEntry == null)
            {
                return null;
            }

            // エンティティを作成
            StatusAnimationModel model = _CreateByEntry(daoEntry);

            return model;
        }

        /// <summary>
        /// 全件取得
        /// </summary>
        /// <returns>モデルリスト</returns>
        public override List<StatusAnimationModel> CreateAll()
        {
            var allEntry = GetAllEntries();

            // One model per master entry, in the order GetAllEntries gives them; entries are
            // mapped directly, so the ID 0 check in CreateById does not apply here.
            List<StatusAnimationModel> statusAnimationModelList = allEntry.Select((entry) =>
            {
                return _CreateByEntry(entry);
            }).ToList();

            return statusAnimationModelList;
        }
        /// <summary>
        /// マスタデータのエンティティから、モデルの生成
        /// </summary>
        /// <param name="daoEntry">マスタデータ</param>
        /// <returns>モデル</returns>
        private StatusAnimationModel _CreateByEntry(StatusAnimationMasterEntry daoEntry)
        {
            StatusAnimationModel builder = new StatusAnimationModel(
                daoEntry.ID,
                daoEntry.Start,
                daoEntry.Loop,
                daoEntry.End
                );

            return builder;
        }

    }
}
