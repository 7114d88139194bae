namespace Mana.Model.Tutorial
{
    /// <summary>
    /// Each screen's block starts at a value ending in 1 (21, 31 and so on up to 91). A block can
    /// therefore grow without shifting the next one.
    /// </summary>
    public enum TutorialEventTrigger
    {
        None = 0,

        #region Battle

        /// <summary>
        /// バトルラウンド開始
        /// </summary>
        BattleEndBackgroundScroll = 1,

        /// <summary>
        /// 自分のターンになって操作が可能になった瞬間
        /// </summary>
        BattleSelfTurnPlayable,

        /// <summary>
        /// 手札カードの使用アニメーションが開始
        /// </summary>
        BattleUseCardStarted,

        /// <summary>
        /// 手札カードの使用アニメーションが終了
        /// </summary>
        BattleUseCardEnded,

        /// <summary>
        /// ユニットの攻撃アニメーションが開始
        /// </summary>
        BattleUnitAttackStarted,

        /// <summary>
        /// ユニットの攻撃アニメーションが終了
        /// </summary>
        BattleUnitAttackEnded,

        /// <summary>
        /// 霊核を使用するアニメーションが開始
        /// </summary>
        BattleUseGuardianPowerStarted,

        /// <summary>
        /// 霊核を使用するアニメーションが終了
        /// </summary>
        BattleUseGuardianPowerEnded,

        /// <summary>
        /// 自分のターンが終了した瞬間
        /// </summary>
        BattleSelfTurnEnd,
        /// <summary>
        /// バトル画面 手札カードの使用アニメーションを開始した瞬間に発火
        /// </summary>
        BattleHandCardSelected,
        /// <summary>
        /// These count up from BattleEndBackgroundScroll = 1, so they are 11 and 12 and
        /// BattleFieldCardDeselected is 14. Only 15 to 20 stay free before Story starts at 21.
        /// </summary>
        BattleHandCardMoveStarted,
        BattleHandCardMoveEnded,
        /// <summary>
        /// 場のカードが選択された瞬間
        /// </summary>
        BattleFieldCardSelected,

        /// <summary>
        /// 選択されている場のカードの選択解除が完了
        /// </summary>
        BattleFieldCardDeselected,
        #endregion
        #region Story
        /// <summary>
        /// WS画面初めて
        /// </summary>
        StoryWorldSelectFirstLanding = 21,

        /// <summary>
        /// ステージ開放演出終了
        /// </summary>
        StoryWorldReleaseEffectEnded,
        #endregion
        #region Colosseum
        ColosseumFirstLanding = 31,

        /// <summary>
        /// Counts up from ColosseumFirstLanding, so this is 32.
        /// </summary>
        ColosseumEventDeckFirstLanding,

        #endregion
        #region Casual
        CasualFirstLanding = 41,
        #endregion
        #region Deck
        DeckListFirstLanding = 51,

        /// <summary>
        /// Counts up from DeckListFirstLanding, so this is 52 and DeckRecipeFirstLanding is 53.
        /// </summary>
        DeckCardListFirstLanding,

        DeckRecipeFirstLanding,
        #endregion
        #region Gacha
        GachaDustFirstLanding = 61,

        /// <summary>
        /// Counts up from GachaDustFirstLanding, so this is 62.
        /// </summary>
        GachaGemFirstLanding,
        #endregion
        #region MainMenu
        /// <summary>
        /// Values 71 to 80 are unused; the MainMenu block starts at 81.
        /// </summary>
        MainMenuFirstLanding = 81,
        #endregion
        #region Arena
        /// <summary>
        /// まだ開放されていないアリーナモードを初めて開いたときに発火
        /// </summary>
        ArenaFirstLandingClosed = 91,

        /// <summary>
        /// 開放済みのアリーナモードを初めて開いたときに発火
        /// </summary>
        ArenaFirstLandingOpened = 92,

        /// <summary>
        /// ガルディオン選択画面初めて
        /// </summary>
        ArenaGuardianPickFirstLanding = 93,

        /// <summary>
        /// カード選択画面初めて
        /// </summary>
        ArenaCardPickFirstLanding = 94,
        #endregion
    }
}
