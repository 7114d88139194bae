/*
 * Declares no members of its own, so it behaves exactly as PatternButton.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.TurnEnd
{
    public class TurnEndButton : PatternButton
    {
    }
}
