/*
 * Names the display states the casual header uses to pick its ticker and title.
 */
namespace Mana.GameComponent.Casual.UI
{
    /// <summary>
    /// 画面に渡すデータを纏めたクラス
    /// </summary>
    public class ViewState
	{
        #region Display
	    public enum DisplayState
	    {
	        Init,
	        Main,
	        DeckSelect,
	    }
	    #endregion
    }
}
