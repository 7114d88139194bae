namespace Mana.Model.Tutorial
{
    /// <summary>
    /// Values run 2 to 8 with no gaps, so 0 and 1 name no type. A new type at 9 leaves existing
    /// values unchanged.
    /// </summary>
    public enum TutorialAnimationIdType
    {
        /// <summary>
        /// ストーリーID
        /// </summary>
        Story = 2,

        /// <summary>
        /// コロシアムID
        /// </summary>
        Colosseum = 3,

        /// <summary>
        /// 交流戦ID
        /// </summary>
        Casual = 4,

        /// <summary>
        /// デッキID
        /// </summary>
        Deck = 5,

        /// <summary>
        /// ガチャID
        /// </summary>
        Gacha = 6,

        /// <summary>
        /// メインメニューID
        /// </summary>
        MainMenu = 7,

        /// <summary>
        /// アリーナID
        /// </summary>
        Arena = 8,
    }
}
