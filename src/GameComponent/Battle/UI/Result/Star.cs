/*
 * Drives one result-screen star through its animator: an idle state, a normal or bonus win
 * animation, and a break animation for a loss. Each call activates the object first. The win and
 * lose calls pass the caller's callback on through PlayWithNext, while the idle call takes none.
 */
using Mana.Library.Animation;
using UnityEngine;

namespace Mana.GameComponent.Battle.UI.Result
{
	[RequireComponent(typeof(AnimatorHandler))]
	public class Star : GameBehaviour
	{
		private AnimatorHandler _starAnimatorHandler;

		private void Awake()
		{
			_starAnimatorHandler = GetComponent<AnimatorHandler>();
		}

		public void StartIdleAnimation()
		{
			CachedGameObject.SetActive(true);
			_starAnimatorHandler.Play(_Trigger.StarIdle.ToString(), false);
		}

		public void StartWinAnimation(bool isBonus, System.Action callback)
		{
			CachedGameObject.SetActive(true);
			_Trigger trigger = ((!isBonus) ? _Trigger.StarStart : _Trigger.StarBonusStart);
			_starAnimatorHandler.PlayWithNext(trigger.ToString(), callback);
		}

		public void StartLoseAnimation(System.Action callback)
		{
			CachedGameObject.SetActive(true);
			_starAnimatorHandler.PlayWithNext(_Trigger.StarBreak.ToString(), callback);
		}

		private enum _Trigger
		{
			StarIdle,
			StarBreak,
			StarStart,
			StarBonusStart
		}
	}
}
