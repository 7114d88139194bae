using UnityEngine;
using Mana.Framework.GameComponent;
using Mana.Library.Animation;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.DeckSelect;

namespace Mana.GameComponent.Story.UI.DeckSelect
{
    /// <summary>
    /// ストーリーモード用のデッキ選択画面.
    /// </summary>
    public class StoryDeckSelectContainer : DeckSelectContainer
    {
    }
}
