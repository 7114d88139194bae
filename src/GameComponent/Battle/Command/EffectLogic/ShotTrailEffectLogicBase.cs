/*
 * Lets subclasses supply the tween sequence for a shot and attaches the completion callback, which
 * defaults to a no-op so it can always be called.
 */
using DG.Tweening;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	public abstract class ShotTrailEffectLogicBase
	{
		public void ShowEffect(Transform shotEffectTransform, Vector3 targetPosition, bool shouldLookAtTarget, System.Action onFinished = null) {
			if(onFinished == null) {
				onFinished = () => {};
			}

			_GetTrailSequence(shotEffectTransform, targetPosition, shouldLookAtTarget)
				.OnComplete(() => {
					onFinished();
				});
		}
			
		abstract protected Sequence _GetTrailSequence(Transform shotEffectTransform, Vector3 targetPosition, bool shouldLookAtTarget);


		private float _GetRadian(Vector3 sourcePosition, Vector3 targetPosition) {
			// Vector2.Angle is unsigned, from 0 to 180 measured from straight up; it is negated
			// when the target lies to the left, e.g. a target to the right gives π/2 and one to
			// the left gives −π/2.
			float angle = Vector2.Angle (new Vector2 (0, 1), targetPosition - sourcePosition);
			if (sourcePosition.x > targetPosition.x) {
				angle = angle * -1;
			}
			return angle * Mathf.PI / 180; // angle * 2(π / 360°)
		}
	}
}
