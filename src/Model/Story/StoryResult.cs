/*
 * Holds the outcome of a story battle: first-clear flags for the stage and the world, the id of
 * any unlocked episode, and the list of unlocked worlds. The getters turn the stored world models
 * into ids, with null or 0 standing for "none". HasReleaseWorld guards the other world getters, so
 * a null list and an empty list are treated the same.
 */
using Mana.Library;
using Mana.Model.MasterData;
using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Story
{
    /// <summary>
    /// ストーリーバトルの結果情報を保持します
    /// </summary>
    public class StoryResult
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StoryResult(bool isStageFirstCleared = false, bool isWorldFirstCleared = false, uint releaseEpisodeId = 0, List<StoryWorldModel> releaseWorldModelList = null)
        {
            // Every argument is optional; the defaults describe a result with no first clear and
            // nothing unlocked.
            IsStageFirstCleared = isStageFirstCleared;
            IsWorldFristCleared = isWorldFirstCleared;
            _releaseEpisodeId = releaseEpisodeId;
            // Stored by reference, not copied.
            _releaseWorldModelList = releaseWorldModelList;
        }

        /// <summary>
        /// 初回クリアか
        /// </summary>
        public bool IsStageFirstCleared { get; private set; }
        

        /// <summary>
        /// ワールド初回クリアか
        /// </summary>
        public bool IsWorldFristCleared { get; private set; }

        /// <summary>
        /// 解放されたワールドがあるかどうかの判定をする
        /// </summary>
        /// <returns></returns>
        public bool HasReleaseWorld()
        {
            // A null list and an empty list both give false.
            return !ListUtil.IsNullOrEmpty(_releaseWorldModelList);
            
        }


        /// <summary>
        /// 解放されたエピソードIDを渡す
        /// </summary>
        /// <returns></returns>
        public uint GetReleaseEpisodeId()
        {
            // 0 is the default when no episode was unlocked.
            return _releaseEpisodeId;
        }

        /// <summary>
        /// 解放されたリリースワールドリストを返す
        /// </summary>
        /// <returns></returns>
        public List<uint> GetReleaseWorldIdList()
        {
            if (HasReleaseWorld())
            {
                // Builds a new list of ids on each call; with nothing unlocked it returns null,
                // not an empty list.
                return _releaseWorldModelList.Select(world => world.ID).ToList();
            }
            return null;
        }

        /// <summary>
        /// 解放された先頭のワールドIDを返す
        /// </summary>
        public uint GetFirstReleaseWorldId()
        {
            if (HasReleaseWorld())
            {
                // Takes the world at index 0. For example, unlocked worlds with ids [12, 13] give
                // 12.
                return _releaseWorldModelList[0].ID;
            }
            // 0 means no world was unlocked.
            return 0u;
        }
        
        /// <summary>
        /// 解放されたエピソードIDを保持する
        /// </summary>
        private uint _releaseEpisodeId;
        
        
        /// <summary>
        /// リリースワールドリストを保持する
        /// </summary>
        private List<StoryWorldModel> _releaseWorldModelList;
    }
}
