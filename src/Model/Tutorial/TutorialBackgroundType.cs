namespace Mana.Model.Tutorial
{
    public enum TutorialBackgroundType
    {
        /// <summary>
        /// None is 0, so BlackWithClickNext is 1 and BlackWithNoClick 2.
        /// </summary>
        None,

        BlackWithClickNext,

        /// <summary>
        /// 黒色背景クリック無効
        /// </summary>
        BlackWithNoClick,

        /// <summary>
        /// 全てCloseする
        /// </summary>
        CloseBackground = 9,
    }
}
