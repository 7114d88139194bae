namespace Mana.Model.SkillAnimation
{
    /// <summary>
    ///  射撃タイプ
    /// <remarks>
    /// Enum.
    /// </remarks>
    /// </summary>
    public enum ShotType : byte
    {
        // 指向性無し
        NON_DIRECTIVITY = 1,
        // 指向性あり
        DIRECTIVITY = 2,

        // 指向性無し(1射)
        NON_DIRECTIVITY_ONCE = 11,
        // 指向性あり(1射)
        DIRECTIVITY_ONCE = 21,

        /// <summary>
        /// Byte-backed, so every value must stay within 0 to 255.
        /// </summary>
        NOP = 99,	// 射撃タイプなし
    }
}
