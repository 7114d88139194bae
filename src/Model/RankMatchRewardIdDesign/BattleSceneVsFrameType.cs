namespace Mana.Model.RankMatchRewardIdDesign
{
    /// <summary>
    /// VSエフェクト・バトルシーン制御
    /// </summary>
    public enum BattleSceneVsFrameType
    {
        // 未値
        Undef = 0
    }
}
