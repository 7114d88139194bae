/*
 * Adds nothing to PatternButton and inherits its animated button states unchanged.
 */
namespace Mana.GameComponent.Common.UI
{
	using UnityEngine.EventSystems;


	public class Pattern01Button : PatternButton
	{
	}
}
