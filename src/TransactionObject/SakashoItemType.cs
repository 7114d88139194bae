namespace Mana.TransactionObject
{
    /// <summary>
    /// Sakashoアイテム種別
    /// </summary>
    public enum SakashoItemType : uint
    {
        /// <summary>
        /// ゲーム内アイテム
        /// </summary>
        InGameItem = 0,


        /// <summary>
        /// 仮想通貨
        /// </summary>
        VirtualCurrency = 1,
    }
}
