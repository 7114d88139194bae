/*
 * Builds StoryStageModel objects by joining each stage master row with the text master row of the
 * same ID. It also lists the stages of a world that are active at a given time. CreateById reads
 * both rows through _masterContext and hands them to _CreateByEntry, which puts a placeholder in
 * place of a missing text row. _GetVaildStageList picks a world's rows in period; CreateByWorldId
 * builds models from them, while GetOtherStageIdList returns their IDs without one given stage.
 */
using MIDEFEN;

using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static Mana.Model.Config;
using Mana.Dao.MasterData;
using Mana.Model.MasterData;
using MIDEFEN.Repository;
using Mana.MasterContext;
using Mana.Library;
using System;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// マスタデータリポジトリ
    /// </summary>
    public class StoryStageRepository : MasterDaoRepositoryBase<StoryStageMaster, StoryStageMasterEntry, StoryStageModel>
    {
        /// <summary>
        /// Holds the stage master and its text master; only the one-argument constructor sets it,
        /// as GetRepository does with MasterContextMap.Default.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public StoryStageRepository()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="masterContext">マスコンテキスト</param>
        public StoryStageRepository(IDefaultMasterContext masterContext)
        {
            _masterContext = masterContext;
        }

        /// <summary>
        /// リポジトリ取得
        /// </summary>
        public static StoryStageRepository GetRepository()
        {
            return new StoryStageRepository(MasterContextMap.Default);
        }

        /// <summary>
        /// ID指定のエンティティを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>エンティティ</returns>
        public override StoryStageModel CreateById(uint id)
        {
            // ID 0 means no stage and yields null before either master is read.
            if (id == 0)
            {
                return null;
            }

            // マスタのデータを取得
            StoryStageMasterEntry daoEntry = _masterContext.StoryStageMaster.GetEntry(id);

            // 存在チェック
            MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "StoryStageのID:" + id + "がnullです");

            // テキストマスタのデータを取得
            StoryStageTextMasterEntry textDaoEntry = _masterContext.StoryStageTextMaster.GetEntry(id);

            // エンティティを作成
            StoryStageModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        /// <summary>
        /// 全件取得
        /// </summary>
        /// <returns>モデルリスト</returns>
        public override List<StoryStageModel> CreateAll()
        {
            var allEntry = _masterContext.StoryStageMaster.GetAllEntries();

            List<StoryStageModel> storyStageModelList = new List<StoryStageModel>();

            // The list gets one element per master entry, in master order. Each ID is looked up
            // again so its text row is joined, and an entry with ID 0 would add a null element.
            for (int i = 0;i < allEntry.Count;i++)
            {
                storyStageModelList.Add(CreateById(allEntry[i].ID));
            }

            return storyStageModelList;
        }
        /// <summary>
        /// マスタデータのエンティティから、モデルの生成
        /// </summary>
        /// <param name="daoEntry">マスタデータ</param>
        /// <param name="textDaoEntry">テキストマスタのデータ</param>
        /// <returns>モデル</returns>
        private StoryStageModel _CreateByEntry(StoryStageMasterEntry daoEntry, StoryStageTextMasterEntry textDaoEntry)
        {
            // A missing text row becomes an empty entry. Debug builds fill every public property
            // except ID and IDAsString with a message naming this master ID, so each stage text
            // field shows which row is missing.
            if (textDaoEntry == null)
            {
                textDaoEntry = new StoryStageTextMasterEntry();
                if (UnityEngine.Debug.isDebugBuild)
                {
					PropertyInfo[] propertyList = textDaoEntry.GetType().GetProperties();
					foreach (var property in propertyList)
					{
						if(property.Name == "ID")
						{
							continue;
						}

                        if(property.Name == "IDAsString")
                        {
                            continue;
                        }

						property.SetValue(textDaoEntry, "ID:" + daoEntry.ID + "に対応するテキストマスタのIDがありません", null);
					}
                }
            }

            // Arguments follow the constructor's order: world, stage type, CPU battle, stage type
            // description, display order and lock stage IDs. Then come two rewards, each as type,
            // count and item ID, followed by win and lose character IDs, info image and period.
            // Six text fields from the text row come last.
            StoryStageModel builder = new StoryStageModel(
                daoEntry.ID, 
                daoEntry.WorldId,
                daoEntry.StageType,
                daoEntry.CpuBattleId,
                daoEntry.StageTypeDescription,
                daoEntry.DisplayOrder, 
                daoEntry.LockConditionStageIds,
                daoEntry.RewardType1,
                daoEntry.RewardNum1,
                daoEntry.RewardItemId1,
                daoEntry.RewardType2,
                daoEntry.RewardNum2,
                daoEntry.RewardItemId2,
                daoEntry.WinCharacterId, 
                daoEntry.LoseCharacterId, 
                daoEntry.InfoImageId, 
                daoEntry.StartDate, 
                daoEntry.EndDate,
                textDaoEntry.Name,
                textDaoEntry.Description, 
                textDaoEntry.WinText,
                textDaoEntry.LoseText,
                textDaoEntry.InfoTitle,
                textDaoEntry.InfoDescription);

            return builder;
        }

        /// <summary>
        /// ワールドごとのstageリストを取得(ストーリーステージ一覧用)
        /// </summary>
        /// <param name="worldId">ワールド</param>
        /// <param name="now">現在の時刻</param>
        /// <returns>stage情報</returns>
        public List<StoryStageModel> CreateByWorldId(uint worldId, DateTime now)
        {
            // Models come out in the order GetAllMatchedEntry returns the rows; DisplayOrder is
            // not applied here.
            var stageList = _GetVaildStageList(worldId, now);

            return stageList
                .Select((entry) =>
                    {
                        return CreateById(entry.ID);
                    }).ToList();
        }

        /// <summary>
        /// 自身以外の指定したstageIdの指定したワールドのstageIdリストを取得
        /// </summary>
        /// <param name="worldId">ワールドID</param>
        /// <param name="exceptStageId">自身</param>
        /// <param name="now">現在の時刻</param>
        /// <returns>stageId</returns>
        public List<uint> GetOtherStageIdList(uint worldId, uint exceptStageId, DateTime now)
        {
            var stageList = _GetVaildStageList(worldId, now);

            return stageList
                .Where((entry) =>
                    {
                        // Drops only the excluded stage. For example, world 2 with active stages
                        // 10, 11 and 12 and exceptStageId 11 gives [10, 12], and an exceptStageId
                        // outside the world removes nothing.
                        return entry.ID != exceptStageId;
                    })
                .Select((entry) =>
                    {
                        return entry.ID;
                    }).ToList();
        }

        /// <summary>
        /// ワールドごとの有効なstageリストを取得
        /// </summary>
        /// <param name="worldId">ワールドID</param>
        /// <param name="now">現在の時刻</param>
        /// <returns>stageリスト</returns>
        private List<StoryStageMasterEntry> _GetVaildStageList(uint worldId, DateTime now)
        {
            // The world match comes first, so the period test runs only on that world's rows.
            var entryList = GetAllMatchedEntry((StoryStageMasterEntry entry) =>
                {
                    return entry.WorldId == worldId;
                });

            // A stage counts as valid only when now falls within its StartDate to EndDate period,
            // read with the yyyy/MM/dd HH:mm:ss format.
            return entryList
                .Where(stage => DateTimeUtil.IsInPeriod(now, stage.StartDate, stage.EndDate, "yyyy/MM/dd HH:mm:ss"))
                .ToList();
        }
    }
}
