namespace Mana.GameComponent.Battle.Command.EffectLogic
{
    /// <summary>
    /// 飛び道具の軌道
    /// </summary>
    public enum ShotTrailType : byte
    {
        /// <summary>
        /// 直線移動
        /// </summary>
        Straight = 0,

        /// <summary>
        /// カーブ移動
        /// </summary>
        Curve = 1
    }
}
