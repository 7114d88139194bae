namespace Mana.Model.Arena
{
    /// <summary>
    /// アリーナの設定値種類
    /// </summary>
    public enum ArenaVariousType
    {
        /// <summary>
        /// スペルカードのピック率
        /// </summary>
        PickRatioSpellCard = 1000000,

        /// <summary>
        /// コストのピック率
        /// </summary>
        PickRatioCost = 1001000,
        
        /// <summary>
        /// 拡張のピック率
        /// </summary>
        PickRatioExpansion = 1002000,

        /// <summary>
        /// マッチングタイムアウト時間
        /// </summary>
        MatchingDefaultMsecTimeout = 2000000,

        /// <summary>
        /// 部屋で相手の情報が見えてからのマッチングタイムアウト時間
        /// </summary>
        MatchingWaitingInRoomMsecTimeout = 2001000,
        
        /// <summary>
        /// レート拡張率
        /// </summary>
        RateExpansionRange = 2002000,
        
        /// <summary>
        /// レート拡張繰り返し回数
        /// </summary>
        ExpansionRateRangeRepeatNum = 2003000,
        
        /// <summary>
        /// マッチング除外対象ユーザ数
        /// </summary>
        ExcludedMatchedUserNum = 2004000,
        
        /// <summary>
        /// 勝ちチュートリアルCPU設定ID
        /// </summary>
        GuideCharaSettingWin = 3001000,
        
        /// <summary>
        /// 負けチュートリアルCPU設定ID
        /// </summary>
        GuideCharaSettingLose = 3002000,
        
        /// <summary>
        /// 完了チュートリアルCPU設定ID
        /// </summary>
        GuideCharaSettingFinished = 3003000,
    }
}
