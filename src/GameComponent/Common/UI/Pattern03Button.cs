/*
 * A PatternButton subclass with no members; all of its behaviour is inherited.
 */
using TeldaRel;
using Mana.GameComponent.Common.Sound;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Common.UI
{
	public class Pattern03Button : PatternButton
	{
	}
}
