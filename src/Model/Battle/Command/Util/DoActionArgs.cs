namespace Mana.Model.Battle.Command.Util
{
    /// <summary>
    /// 行われる処理のタイプ
    /// </summary>
    public enum DoActionType
    {
        /// <summary>
        /// ダメージ
        /// </summary>
        Damage = 1,

        /// <summary>
        /// 回復
        /// </summary>
        Heal = 2,

        /// <summary>
        /// ドレイン
        /// </summary>
        Drain = 3,

        /// <summary>
        /// ステータスの増減 ATK,HP
        /// </summary>
        AddAtkAndHp = 4,

        /// <summary>
        /// ステータスの増減 攻撃力
        /// </summary>
        AddPower = 5,

        /// <summary>
        /// ステータスの増加 HP
        /// </summary>
        AddLife = 6,

        /// <summary>
        /// プレイヤーのマナを増減
        /// </summary>
        AddMana = 7,

        /// <summary>
        /// ステータスの固定 ATK・HP
        /// </summary>
        FixAtkAndHp = 8,

        /// <summary>
        /// ステータスの固定 ATK
        /// </summary>
        FixPower = 9,

        /// <summary>
        /// ステータスの固定 HP
        /// </summary>
        FixLife = 10,

        /// <summary>
        /// ステータスの増減 ATK・HP
        /// </summary>
        /// <remarks>
        /// スキル引数で指定する対象全員に影響を与えるように変更しています
        /// </remarks>
        AddAtkAndHpEach = 11,

        /// <summary>
        /// ステータスの固定 ATK・HP
        /// </summary>
        /// <remarks>
        /// スキル引数で指定する対象全員に影響を与えるように変更しています
        /// </remarks>
        FixAtkAndHpEach = 12,

        /// <summary>
        /// プレイヤーの手札のカード枚数を参照し、それと同じ枚数になるようにカードを引く処理
        /// </summary>
        DrawEqualNumberCard = 13,

        /// <summary>
        /// プレイヤーがカードをn枚引く処理
        /// </summary>
        DrawCard = 14
    }

    /// <summary>
    /// 演算子タイプ
    /// </summary>
    public enum OperateType
    {
        /// <summary>
        /// None has no explicit value, so it is 0, Divide is 1 and Multiple is 2.
        /// </summary>
        None,
        /// <summary>
        /// 除算
        /// </summary>
        Divide,

        /// <summary>
        /// 乗算
        /// </summary>
        Multiple
    }
    
    /// <summary>
    /// 指定可能な対象者タイプ
    /// </summary>
    public enum TargetFieldUserType
    {
        /// <summary>
        /// 自分
        /// </summary>
        Self = 1,
    
        /// <summary>
        /// 相手
        /// </summary>
        Opponent = 2,
    
        /// <summary>
        /// 自分相手
        /// </summary>
        Both = 3
    }
}
