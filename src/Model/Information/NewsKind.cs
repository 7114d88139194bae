namespace Mana.Model.Information
{
    /// <summary>
    /// Bug is 1 and the following kinds count up, so Other is 8. Empty stands apart at 999, and 0
    /// names no kind.
    /// </summary>
    public enum NewsKind
    {
        /// <summary>
        /// 不具合
        /// </summary>
        Bug = 1,

        /// <summary>
        /// キャンペーン
        /// </summary>
        Campaign,

        /// <summary>
        /// イベント
        /// </summary>
        Event,

        /// <summary>
        /// 重要
        /// </summary>
        Important,

        /// <summary>
        /// アナウンス
        /// </summary>
        Annoucement,

        /// <summary>
        /// ガチャ
        /// </summary>
        Gacha,

        /// <summary>
        /// 交流系
        /// </summary>
        Community,

        /// <summary>
        /// その他
        /// </summary>
        Other,

        /// <summary>
        /// 空
        /// </summary>
        Empty = 999,
    }
}
