/*
 * Builds StoryEpisodeModel objects by joining each episode master row with the text master row of
 * the same ID. It also selects episodes by event flag or lock condition within their active
 * period. CreateById reads both rows through _masterContext and hands them to _CreateByEntry,
 * which puts a placeholder in place of a missing text row. The filtering methods pick rows with
 * the base class's GetAllMatchedEntry, keep those whose period contains the given time, and
 * rebuild each through CreateById.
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
using System;
using Mana.Library;

namespace Mana.Repository.MasterData
{
    /// <summary>
    /// マスタデータリポジトリ
    /// </summary>
    public class StoryEpisodeRepository : MasterDaoRepositoryBase<StoryEpisodeMaster, StoryEpisodeMasterEntry, StoryEpisodeModel>
    {
        /// <summary>
        /// Holds the episode master and its text master; only the one-argument constructor sets it,
        /// as GetRepository does with MasterContextMap.Default.
        /// </summary>
        private IDefaultMasterContext _masterContext;

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public StoryEpisodeRepository()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="masterContext">マスコンテキスト</param>
        public StoryEpisodeRepository(IDefaultMasterContext masterContext)
        {
            _masterContext = masterContext;
        }

        /// <summary>
        /// リポジトリ取得
        /// </summary>
        public static StoryEpisodeRepository GetRepository()
        {
            return new StoryEpisodeRepository(MasterContextMap.Default);
        }

        /// <summary>
        /// ID指定のエンティティを取得
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>エンティティ</returns>
        public override StoryEpisodeModel CreateById(uint id)
        {
            // ID 0 means no episode and yields null before either master is read.
            if (id == 0)
            {
                return null;
            }

            // マスタのデータを取得
            StoryEpisodeMasterEntry daoEntry = _masterContext.StoryEpisodeMaster.GetEntry(id);

            // 存在チェック
            MANA_ASSERT.IsNotNull(daoEntry, ErrorCode.IS_NULL, "StoryEpisodeのID:" + id + "がnullです");

            // テキストマスタのデータを取得
            StoryEpisodeTextMasterEntry textDaoEntry = _masterContext.StoryEpisodeTextMaster.GetEntry(id);

            // エンティティを作成
            StoryEpisodeModel model = _CreateByEntry(daoEntry, textDaoEntry);

            return model;
        }

        /// <summary>
        /// 全件取得
        /// </summary>
        /// <returns>モデルリスト</returns>
        public override List<StoryEpisodeModel> CreateAll()
        {
            var allEntry = _masterContext.StoryEpisodeMaster.GetAllEntries();

            List<StoryEpisodeModel> storyEpisodeModelList = new List<StoryEpisodeModel>();

            // The list gets one element per master entry, in master order. Each ID is looked up
            // again so its text row is joined, and an entry with ID 0 would add a null element.
            for (int i = 0;i < allEntry.Count;i++)
            {
                storyEpisodeModelList.Add(CreateById(allEntry[i].ID));
            }

            return storyEpisodeModelList;
        }
        /// <summary>
        /// マスタデータのエンティティから、モデルの生成
        /// </summary>
        /// <param name="daoEntry">マスタデータ</param>
        /// <param name="textDaoEntry">テキストマスタのデータ</param>
        /// <returns>モデル</returns>
        private StoryEpisodeModel _CreateByEntry(StoryEpisodeMasterEntry daoEntry, StoryEpisodeTextMasterEntry textDaoEntry)
        {
            // A missing text row becomes an empty entry. In debug builds, reflection sets every
            // public property except ID and IDAsString to a message naming this master ID, so Name
            // and CircleIconText show the gap.
            if (textDaoEntry == null)
            {
                textDaoEntry = new StoryEpisodeTextMasterEntry();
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

            // Master columns come first, then Name and CircleIconText from the text row, which is
            // never null by this point.
            StoryEpisodeModel builder = new StoryEpisodeModel(
                daoEntry.ID, 
                daoEntry.ImageId, 
                daoEntry.DisplayOrder,
                daoEntry.IsEvent,
                daoEntry.LockConditionEpisodeIds,
                daoEntry.StartDate, 
                daoEntry.EndDate,
                textDaoEntry.Name,
                textDaoEntry.CircleIconText);

            return builder;
        }

        /// <summary>
        /// イベント情報完了判断用
        /// </summary>
        /// <param name="isEvent">イベントフラグ</param>
        /// <param name="now">現在時刻</param>
        /// <returns>エピソードモデルリスト</returns>
        public List<StoryEpisodeModel> CreateByEvent(bool isEvent, DateTime now)
        {
            var episodeList = GetAllMatchedEntry((StoryEpisodeMasterEntry entry) =>
                {
                    // Only entries whose IsEvent equals the requested flag pass, so false selects
                    // the non-event episodes.
                    return entry.IsEvent == isEvent;
                });

            return episodeList
                .Where((episode) =>
                {
                    // StartDate and EndDate are checked against now using the yyyy/MM/dd HH:mm:ss
                    // format; episodes outside their period are dropped before any model is built.
                    return DateTimeUtil.IsInPeriod(now, episode.StartDate, episode.EndDate, "yyyy/MM/dd HH:mm:ss");
                }).Select((entry) =>
                {
                    return CreateById(entry.ID);
                }).ToList();
        }

        /// <summary>
        /// エピソードIDから該当アイテムがあるか判別
        /// </summary>
        /// <param name="episodeId">エピソードID</param>
        /// <param name="now">現在時刻</param>
        /// <returns>エピソードモデルリスト</returns>
        public List<StoryEpisodeModel> CreateByLockConditionId(uint episodeId, DateTime now)
        {
            var episodeList = GetAllMatchedEntry((StoryEpisodeMasterEntry entry) =>
                {
                    // Selects episodes that list episodeId among their lock conditions and skips
                    // entries with no list. For example, if episode 5 lists 3 and 4, passing 3
                    // returns episode 5 when now falls within its period.
                    return entry.LockConditionEpisodeIds != null && entry.LockConditionEpisodeIds.Contains(episodeId);
                });

            return _CreateByValidEpisode(episodeList, now);
        }

        /// <summary>
        /// モデルから有効期限内のエピソード情報を取得
        /// </summary>
        /// <param name="episodeList">エピソードリスト</param>
        /// <param name="now">現在時刻</param>
        /// <returns>期限内のエピソード情報一覧</returns>
        private List<StoryEpisodeModel> _CreateByValidEpisode(IList<StoryEpisodeMasterEntry> episodeList, DateTime now)
        {
            return episodeList
                .Where((episode) =>
                {
                    // Same period test as CreateByEvent; survivors are rebuilt through CreateById
                    // so each one gets its text row.
                    return DateTimeUtil.IsInPeriod(now, episode.StartDate, episode.EndDate, "yyyy/MM/dd HH:mm:ss");
                })
                .Select((entry) =>
                {
                    return CreateById(entry.ID);
                }).ToList();
        }
    }
}
