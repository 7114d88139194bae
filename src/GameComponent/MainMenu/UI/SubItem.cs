/*
 * Plays the Enable or Disable animator trigger when toggled and switches to the deck scene on
 * click.
 */
using Mana.Library.Animation;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI.TouchGuard;
using UnityEngine;

namespace Mana.GameComponent.MainMenu.UI
{
	public class SubItem : GameBehaviour
	{
		[SerializeField] private Animator _animator;
	
		public void OnToggle(bool isOn)
		{
			if (isOn)
			{
				// The animator is enabled before each trigger is set.
				AnimatorHandler.EnableAnimator(_animator);
				_animator.SetTrigger("Enable");
			}
			else
			{
				AnimatorHandler.EnableAnimator(_animator);
				_animator.SetTrigger("Disable");
			}
		}

		public void OnClickDeck()
		{
			SceneSwitcher.SwitchScene(Scenes.Deck);
		}
	}
}
