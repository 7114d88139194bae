using Mana.Library;

namespace Mana.Model.Battle
{
    /// <summary>
    /// One seat of the battle: which user sits there, and whether that user's main phase of the
    /// current turn has ended.
    /// </summary>
    public class Side : IDeepCloneable<Side>
    {
        public Side(int index, uint userId)
        {
            Index = index;
            UserId = userId;
        }

        public int Index { get; private set; }

        public uint UserId { get; private set; }

        /// <summary>
        /// True once the user on this side has ended the main phase of the turn.
        /// </summary>
        public bool IsBattleStateMainEnd { get; private set; }

        public void BattleStateMainStart()
        {
            IsBattleStateMainEnd = false;
        }

        public void BattleStateMainEnd()
        {
            IsBattleStateMainEnd = true;
        }

        public Side ShallowClone()
        {
            return (Side)MemberwiseClone();
        }

        public Side DeepClone(CloneCache cloneCache)
        {
            return cloneCache.GetCloneOrCache(this);
        }
    }
}
