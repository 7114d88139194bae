/*
 * Toggles the normal star base panel through its animator. Show always activates the object and
 * then plays Display or Hide, so hiding is left to the animation.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Result
{
	[RequireComponent(typeof(AnimatorHandler))]
	public class StarBaseContainer : GameBehaviour
	{
		private AnimatorHandler _containerAnimatorHandler;

		private void Awake()
		{
			_containerAnimatorHandler = GetComponent<AnimatorHandler>();
		}

		public void Show(bool isActive)
		{
			CachedGameObject.SetActive(true);
			string trigger = ((!isActive) ? _Trigger.Hide.ToString() : _Trigger.Display.ToString());
			_containerAnimatorHandler.Play(trigger, false);
		}

		private enum _Trigger
		{
			Display,
			Hide
		}
	}
}
