namespace Mana.GameComponent.Colosseum.UI
{
    /// <summary>
    /// ビュー毎の状態管理用クラス。
    /// </summary>
    public class ViewState
    {
        /// <summary>
        /// 表示状態列挙型。
        /// </summary>
        public enum DisplayState
        {
            /// <summary>
            /// Listed in the order the view is shown; stored values depend on the member order.
            /// </summary>
            Init,
            Main,
            DeckSelect,
        }
    }
}
