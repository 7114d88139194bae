namespace Mana.Model.Battle
{
    public enum BattleType
    {
        /// <summary>
        /// None is the zero default and marks no battle mode chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// ストーリーバトル
        /// </summary>
        StoryBattle = 1,

        /// <summary>
        /// ランクバトル
        /// </summary>
        RankBattle = 2,

        /// <summary>
        /// イベントバトル
        /// </summary>
        EventBattle = 3,
        
        /// <summary>
        /// フリーバトル
        /// </summary>
        FreeBattle = 4,

        /// <summary>
        /// プライベートバトル
        /// </summary>
        PrivateBattle = 5,

        /// <summary>
        /// コロシアムバトル
        /// </summary>
        Colosseum = 6,

        /// <summary>
        /// アリーナバトル
        /// </summary>
        ArenaBattle = 7,
    }
}
