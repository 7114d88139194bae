/*
 * Animates the guardian life display. Awake starts two decorations spinning forever in opposite
 * directions. Damage and death play named states on the required AnimatorHandler, and choice mode
 * dims the background and glow canvas groups. Camera shake notifications are passed on to
 * onCameraShaken, which GuardianFrameContainer subscribes to.
 */
using UnityEngine;
using DG.Tweening;
using Mana.Library.Animation;
using UnityEngine.EventSystems;
using Mana.Resource;
using Mana.Model;
using TeldaRel;
using Mana.GameComponent.Common.UI;
using Mana.Model.MasterData;
using Mana.Model.Battle;

namespace Mana.GameComponent.Battle.UI.Guardian {

	[ RequireComponent(typeof(AnimatorHandler)) ]
	public class GuardianLifeContainer : GameBehaviour {
		[ SerializeField ]
		private Transform _imageGuardianLifeDeco01Transform;
		[ SerializeField ]
		private Transform _imageGuardianLifeDeco02Transform;
		[ SerializeField ]
		private CanvasGroup _lifeBGAnimationBaseCanvasGroup;
		[ SerializeField ]
		private CanvasGroup _guardianLifeGlowEffectCanvasGroup;
		/// <summary>
		/// Alpha given to both canvas groups while the choice mode non-appeal view is active;
		/// leaving that view restores 1.
		/// </summary>
		[ SerializeField ]
		private float _lifeContainerNonAppealAlphaRate = 0.2f;

		private AnimatorHandler _animatorHandler;

		/// <summary>
		/// Read only in Awake, so changing it later does not alter a spin that is already running.
		/// </summary>
		public float lifeDeco01RotateDuration = 6f;
		public float lifeDeco02RotateDuration = 10f;

		public System.Action onCameraShaken = ()=>{};

		private enum _Trigger {
			GuardianLifeDamageSwing,
			Dead
		}

		private void Awake() {
			_animatorHandler = GetComponent<AnimatorHandler>();
			// LocalAxisAdd with 360 degrees adds one full turn per duration, and endless loops
			// with a linear ease give a steady spin. The second decoration turns the opposite way
			// with its own duration.
			_imageGuardianLifeDeco01Transform.DOLocalRotate(
					new Vector3(0, 0, 360f),
					lifeDeco01RotateDuration,
					RotateMode.LocalAxisAdd
				)
				.SetLoops( -1)
				.SetEase(Ease.Linear);

			_imageGuardianLifeDeco02Transform.DOLocalRotate(
					new Vector3(0, 0, -360f),
					lifeDeco02RotateDuration,
					RotateMode.LocalAxisAdd
				)
				.SetLoops( -1)
				.SetEase(Ease.Linear);
		}

		public void PlayLifeDamageAnimation() {
			_animatorHandler.Play(_Trigger.GuardianLifeDamageSwing.ToString(), false);
		}

		public void OnCameraShaken() {
			onCameraShaken();
		}

		public void PlayDeadAnimation(System.Action callback) {
			_animatorHandler.Play(_Trigger.Dead.ToString(), callback, false);
		}

		public void OnEnterChoiceModeNonAppealView() {
			_ChangeLifeContainerAlpha(_lifeContainerNonAppealAlphaRate);
		}
 
		public void OnExitChoiceModeNonAppealView() {
			_ChangeLifeContainerAlpha(1f);
		}

		private void _ChangeLifeContainerAlpha(float alpha) {
			_lifeBGAnimationBaseCanvasGroup.alpha = alpha;
			_guardianLifeGlowEffectCanvasGroup.alpha = alpha;
		}
	}

}
