namespace Mana.Model.SkillAnimation
{
    /// <summary>
    ///  配置タイプ
    /// <remarks>
    /// Enum.
    /// </remarks>
    /// </summary>
    public enum PositionType : byte
    {
        //	通常マス×対象ユニット数
        UNDEF = 0,

        /// <summary>
        /// Values are grouped by tens: the 20s for row lines, the 30s for column lines and the 50s
        /// for unit sets, then 60, 70 and 80 for single areas. The byte base caps any new value at
        /// 255, and 99 is kept for no position.
        /// </summary>
        EACH_TARGET = 10,

        // ライン上に配置
        ROW_LINE = 20,
        // 味方機先ライン上に配置
        OWNER_FRONT_ROW_LINE = 21,
        /*
		*	味方後方ライン上に配置
		*	@op@	配置ライン上の障害物には配置しません
		*/
        OWNER_REAR_ROW_LINE = 22,
        /// <summary>
        ///	敵機先ライン上に配置
        /// </summary>
        ENEMY_FRONT_ROW_LINE = 23,
        /// <summary>
        /// 敵後方ライン上に配置
        ///	@op@	配置ライン上の障害物には配置しません
        /// </summary>
        ENEMY_REAR_ROW_LINE = 24,

        // 列ラインに沿って配置
        COLUMN_LINE = 30,
        /// <summary>
        /// 横列ラインに沿って配置
        ///	@op@	根本となるバトル座標から
        ///           1つが対象の場合	:	根本→根本
        ///           2つが対象の場合	:	根本→根本+横2つ
        ///           3つが対象の場合	:	根本+横1つ→根本+横2つ
        /// </summary>
        COLUMN_LINE_SIDE = 31,


        // ガーディアン用
        GUARDIAN = 40,

        // ユニットのみ
        ALL_UNIT = 50,

        // ガーディアン＋ユニット
        ALL_UNIT_AND_GUARDIAN = 51,

        // ユニットのみ（味方）
        OWNER_ALL_UNIT = 52,

        // ユニットのみ（敵）
        ENEMY_ALL_UNIT = 53,

        // 画面全体
        WHOLE = 60,
        /// <summary>
        /// デッキエリア
        /// </summary>
        DECK = 70,
        /// <summary>
        /// マナエリア
        /// </summary>
        MANA_AREA = 80,
        /// <summary>
        /// 挑発シールド (the shield shown over each taunting unit)
        /// </summary>
        TAUNTSHIELD = 90,
        /// <summary>
        /// 座標なし	Noposition
        /// </summary>
        NOP = 99,
    }
}
