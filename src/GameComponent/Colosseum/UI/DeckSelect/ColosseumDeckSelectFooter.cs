/*
 * Colosseum deck select footer, inheriting all behaviour from the shared DeckSelectFooter.
 */
using Mana.GameComponent.Common.UI.DeckSelect;
using UnityEngine;

namespace Mana.GameComponent.Colosseum.UI.DeckSelect
{
	public class ColosseumDeckSelectFooter : DeckSelectFooter
	{
	}
}
