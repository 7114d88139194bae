using Mana.GameComponent.Common.UI.DeckSelect;

namespace Mana.GameComponent.Casual.UI.DeckSelect
{
    /// <summary>
    /// カジュアルバトル画面の「デッキ選択」部分のフッタークラス
    /// </summary>
    public class CasualDeckSelectFooter : DeckSelectFooter
    {
    }
}
