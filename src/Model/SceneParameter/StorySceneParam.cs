/*
 * Tells the story scene which screen to open (episode, world, stage or deck selection,
 * world-cleared or event list), which episode to show first, the current story stage, and any
 * worlds that were just unlocked. The two argument constructors fill different subsets of these,
 * and the rest keep their defaults.
 */
using System.Collections.Generic;
using Mana.Model.Story;

namespace Mana.Model.SceneParameter
{
    public class StorySceneParam : SceneParam
    {
        
        public enum SceneType
        {
            None,
            EpisodeSelect,
            WorldCleared,
            WorldSelect,
            StageSelect,
            DeckSelect,
            /// <summary>
            /// ワールド解放演出からイベントリストに戻る為のシーン
            /// </summary>
            EventList
        }
        
        /// <summary>
        /// Everything stays at its default: mode None, no stage, episode 0, and a null world list.
        /// </summary>
        public StorySceneParam()
        {

        }
        
        /// <summary>
        /// Leaves StoryStage and ReleaseWorldIdList null; use the other constructor when a stage or
        /// unlocked worlds must travel with it.
        /// </summary>
        public StorySceneParam(SceneType sceneType, uint initEpsidoeId)
        {
            this.SceneInitType = sceneType;
            this.InitEpisodeId = initEpsidoeId;
        }
        
        /// <summary>
        /// The episode id defaults to 0 and the world list to null. The list is stored by
        /// reference, not copied.
        /// </summary>
        public StorySceneParam(SceneType sceneType, StoryStage storyStage, uint initEpisodeId = 0, List<uint> releaseWorldIdList = null)
        {
            StoryStage = storyStage;
            SceneInitType = sceneType;
            InitEpisodeId = initEpisodeId;
            ReleaseWorldIdList = releaseWorldIdList;
        }

        /// <summary>
        /// シーン初期化の種類
        /// </summary>
        public SceneType SceneInitType { get; private set; }

        /// <summary>
        /// ストーリーステージ
        /// </summary>
        public StoryStage StoryStage { get; private set; }
        
        /// <summary>
        /// 初期表示するエピソードId
        /// </summary>
        public uint InitEpisodeId { get; private set; }

        /// <summary>
        /// 今回解放されたワールドのリスト
        /// 値が入る場合はワールドクリアシーンに遷移する
        /// </summary>
        public List<uint> ReleaseWorldIdList { get; private set; }
    }
}
