using Mana.Framework.GameComponent;
using Mana.GameComponent.Common.UI.DeckSelect;
using Mana.GameComponent.Common.UI.Modal;
using Mana.Library;
using Mana.Model.Deck;
using Mana.Service.Deck;

namespace Mana.GameComponent.Casual.UI.DeckSelect
{
    /// <summary>
    /// カジュアルバトル画面の「デッキ選択」部分のコンテナクラス
    /// </summary>
    public class CasualDeckSelectContainer : DeckSelectContainer
    {
    }
}
