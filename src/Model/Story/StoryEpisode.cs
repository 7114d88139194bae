/*
 * Groups one story episode's master data with its worlds and two display flags: new and completed.
 * Worlds are appended with AddWorldList and can be read as an id array or looked up by id. The
 * flags start false and change only through SetNew and SetComplete.
 */
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Story
{
    public class StoryEpisode
    {
        public StoryEpisode(StoryEpisodeModel episodeModel)
        {
            EpisodeModel = episodeModel;
            // Starts empty, so the lookups below return an empty array or null until AddWorldList
            // is called.
            WorldList = new List<StoryWorld>();
        }

        /// <summary>
        /// エピソードモデル
        /// </summary>
        public StoryEpisodeModel EpisodeModel { get; private set; }

        /// <summary>
        /// ワールドリスト
        /// </summary>
        public List<StoryWorld> WorldList { get; private set; }

        /// <summary>
        /// 新規エピソードか
        /// </summary>
        public bool IsNew { get; private set; }

        /// <summary>
        /// 完了済みエピソードか
        /// </summary>
        public bool IsComplete { get; private set; }

        /// <summary>
        /// ワールド情報を追加する
        /// </summary>
        /// <param name="worldList"></param>
        public void AddWorldList(List<StoryWorld> worldList)
        {
            // Appends in the order given and does not check for duplicates; calling it twice with
            // the same worlds lists them twice.
            WorldList.AddRange(worldList);
        }
        
        /// <summary>
        /// 新規エピソードか設定する
        /// </summary>
        /// <param name="isNew"></param>
        public void SetNew(bool isNew)
        {
            IsNew = isNew;
        }

        /// <summary>
        /// 完了済みエピソードか設定する
        /// </summary>
        /// <param name="isComplete"></param>
        public void SetComplete(bool isComplete)
        {
            IsComplete = isComplete;
        }
        
        /// <summary>
        /// ワールドIDリストを取得する
        /// </summary>
        /// <returns></returns>
        public uint[] CreateWorldIds()
        {
            // Ids come out in WorldList order, one per entry, including any duplicates.
            return WorldList.Select(world => world.WorldModel.ID).ToArray();
        }
        
        /// <summary>
        /// ワールドIdを指定して、ワールド表示用モデルを取得する
        /// </summary>
        public StoryWorld GetWorldById(uint worldId)
        {
            // Linear search that returns the first world with a matching id, or null when none
            // matches.
            foreach(StoryWorld storyWorld in WorldList)
            {
                if(storyWorld.WorldModel.ID == worldId)
                {
                    return storyWorld;
                }
            }
            return null;
        }
    }
}
