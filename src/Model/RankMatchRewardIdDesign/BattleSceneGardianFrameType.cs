namespace Mana.Model.RankMatchRewardIdDesign
{
    /// <summary>
    /// 霊核・バトルシーン制御
    /// </summary>
    public enum BattleSceneGardianFrameType
    {
        // 未値
        Undef = 0,

        /// <summary>
        /// ゴールドラストマスター以上
        /// </summary>
        LegendMaster = 1,

        /// <summary>
        /// ロイヤルラストマスター以上一部
        /// </summary>
        RoyaleMaster = 2,

        /// <summary>
        /// グランドマスターA以上
        /// </summary>
        GrandMaster = 3,

        /// <summary>
        /// Sランク
        /// </summary>
        SRank = 4
    }
}
