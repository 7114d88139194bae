/*
 * Moves a shot effect in a straight line to the target with a set duration and ease, and can also
 * turn it about z toward the target; both tweens sit in one sequence.
 */
using DG.Tweening;
using UnityEngine;

namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	public class ShotStraightTrailEffectLogic : ShotTrailEffectLogicBase
	{
		private float _duration;
		private Ease _easeType;

		public ShotStraightTrailEffectLogic (float duration = 1.0f, Ease easeType = Ease.InQuad) : base()
		{
			_duration = duration;
			_easeType = easeType;
		}

		override protected Sequence _GetTrailSequence (Transform shotEffectTransform, Vector3 targetPosition, bool shouldLookAtTarget)
		{
			Sequence sequence = DOTween.Sequence();

			Tweener moveToTargetTweener = shotEffectTransform.DOMove(targetPosition, _duration)
				.SetEase(_easeType);//イージング指定
			sequence.Insert(0, moveToTargetTweener);

			if (shouldLookAtTarget)
			{
				// The angle comes from the position when the sequence is built; subtracting 90
				// makes local up face the target, e.g. a target straight above gives 0.
				Vector3 diff = targetPosition - shotEffectTransform.position;
				float offset = 90f;
				float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg - offset;
				Tweener rotationTweener = shotEffectTransform.DORotate(new Vector3(0f, 0f, angle), _duration, RotateMode.Fast)
					.SetEase(_easeType);

				sequence.Insert(0, rotationTweener);
			}

			return sequence;
		}
	}
}
