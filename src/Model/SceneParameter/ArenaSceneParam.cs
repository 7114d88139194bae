/*
 * Carries what the arena scene needs on entry: an initialization mode, which has only a Default
 * value, and an ArenaPointTransition built from the win and loss counts before and after a match.
 */
using Mana.Model.Arena;

namespace Mana.Model.SceneParameter
{
    public class ArenaSceneParam : SceneParam
    {
        public enum SceneType
        {
            Default
        }


        public ArenaSceneParam()
        {
            SceneInitType = SceneType.Default;
            // With no counts given, the transition is all zeros, so nothing moves when the scene
            // opens normally.
            ArenaPointTransition = new ArenaPointTransition(0, 0, 0, 0);
        }

        public ArenaSceneParam(int beforeWinCount, int afterWinCount, int beforeLoseCount, int afterLoseCount)
        {
            SceneInitType = SceneType.Default;
            ArenaPointTransition = new ArenaPointTransition(beforeWinCount, afterWinCount, beforeLoseCount, afterLoseCount);
        }

        /// <summary>
        /// シーン初期化の種類
        /// </summary>
        public SceneType SceneInitType { get; private set; }

        /// <summary>
        /// アリーナポイントの推移
        /// </summary>
        public ArenaPointTransition ArenaPointTransition { get; private set; }
    }
}
