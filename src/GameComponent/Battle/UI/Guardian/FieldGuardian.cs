/*
 * Drives one battle user's guardian portrait on the field. Initialize stores the user, the UI, the
 * target candidate and the frame animator list, and every other member reads these. The life shown
 * on screen is kept in _currentLifeForView, which starts from the user's Life and moves only
 * through UpdateLifeTextByDelta. IsDying and ChangeBackgroundAnimation instead read the model's
 * current life. Damage, death and power-launch calls play named states on the frame animator, and
 * the background switches between three states by life ratio. Attack-target guides and pointer-up
 * events are passed on to callers.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Mana.Library.Animation;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;
using Mana.Resource;
using System.Linq;
using Mana.GameComponent.Common.UI;
using TeldaRel;

namespace Mana.GameComponent.Battle.UI.Guardian {

	public class FieldGuardian : GameBehaviour, IPointerUpHandler, IPointerDownHandler, IDroppedTarget, ILifeGameComponent {
		[ SerializeField ]
		private AnimatorHandler _frameContainerAnimatorHandler;
		[ SerializeField ]
		private AnimatorHandler _guardianBaseAnimatorHandler;
		[ SerializeField ]
		private AnimatorHandler _lifeContainerAnimatorHandler;
		[ SerializeField ]
		private AnimatorHandler _tensionControlAnimatorHandler;
		[ SerializeField ]
		private RawImage _guardianImage;
		[ SerializeField ]
		private Image _guardianAdditiveImage;

		/// <summary>
		/// Handlers that PlayAnimation searches for a matching state. Initialize fills it with the
		/// frame container handler only.
		/// </summary>
		private List< AnimatorHandler > _animatorHandlerList;

		private BattleUI _battleUI;
		private BattleUser _battleUser;
		/// <summary>
		/// Life shown on screen, which can differ from the model's life until UpdateLifeTextByDelta
		/// moves it. GetCurrentLife returns this value, not the model's.
		/// </summary>
		private uint _currentLifeForView;
		private FieldAreaCandidate _guaridanAreaCandidate;
		/// <summary>
		/// Optional. OnTargeted and OnNotTargeted use it only when the guardian is not the local
		/// player's.
		/// </summary>
		private AnimatorHandler _attackTargetGuideAnimatorHandler;
		private bool _isSelf;

		public FieldAreaCandidate TargetCandidate {
			get { return _guaridanAreaCandidate; }
		}

		public uint UserId {
			get { return _battleUser.UserId; }
		}

        public LifeGameComponentType LifeGameComponentType
        {
            get { return LifeGameComponentType.Guardian; }
        }

		/// <summary>
		/// Starts as an empty handler so OnPointerUp can invoke it without a null check.
		/// </summary>
		public event System.Action onPointerUp = () => {};

		private enum _FrameContainerAnimationName {
			GuardianDamageBig,
			GuardianDamageSwing,
			GuardianDead,
			GuardianPowerLaunch,
		}

		/// <summary>
		/// Ratio of current life to max life at or below which the guardian counts as dying.
		/// </summary>
		private static float _NEAR_DEATH_THREASHOLD_PERCENTAGE = 0.25f;

		/// <summary>
		/// The float cast keeps the division from truncating. Example: life 5 of maxLife 20 gives
		/// 0.25, which is dying; 6 of 20 gives 0.3, which is not.
		/// </summary>
		public static bool IsDying(uint life, int maxLife) {
			return ((float) (life) / maxLife) <= _NEAR_DEATH_THREASHOLD_PERCENTAGE;
		}
        
		public bool IsDying() {
			return IsDying(_battleUser.GetCurrentLife(), _battleUser.CurrentMaxLife);
		}

        public DroppedTargetType GetTargetType()
        {
            return DroppedTargetType.Guardian;
        }

		public void Initialize(BattleUser user, bool isSelf, BattleUI battleUI, FieldAreaCandidate fieldAreaCandidate, AnimatorHandler attackTargetGudieAnimatorHandler = null ) {
			_battleUI = battleUI;
			_battleUser = user;
			_isSelf = isSelf;
			// The displayed life starts from the model's Life at setup time.
			_currentLifeForView = (uint)_battleUser.Life;
			_guaridanAreaCandidate = fieldAreaCandidate;
			_attackTargetGuideAnimatorHandler = attackTargetGudieAnimatorHandler;
			var characterId = _battleUser.GuardianModel.CharacterId;
			// The same CharacterSmall texture goes to the main image and to the additive image's
			// material.
			_guardianImage.texture = ResourceManager.Instance.LoadTexture< Texture >(ResourceManager.TextureType.CharacterSmall, characterId);
			_guardianAdditiveImage.material.mainTexture =
				ResourceManager.Instance.LoadTexture< Texture >(ResourceManager.TextureType.CharacterSmall, characterId);
			
			var EffectPrefabName = "GuardianStateEffect";
			var effectObj = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Guardian/" + "GuardianStateEffect");
			// The state effect is parented under the guardian base transform and given a fixed
			// name.
			var spawnedObj = CommonUITools.SpawnPrefab(effectObj, _guardianBaseAnimatorHandler.CachedTransform);
			spawnedObj.name = EffectPrefabName;

			_animatorHandlerList = new List< AnimatorHandler >
			{
				_frameContainerAnimatorHandler
			};
		}

		/// <summary>
		/// Changes only the two textures; the stored user, the displayed life and the animator
		/// states stay as they were.
		/// </summary>
		public void ChangeGuardian(uint guardianCharacterId) {
			_guardianImage.texture =
				ResourceManager.Instance.LoadTexture< Texture >(ResourceManager.TextureType.CharacterSmall, guardianCharacterId);
			_guardianAdditiveImage.material.mainTexture =
				ResourceManager.Instance.LoadTexture< Texture >(ResourceManager.TextureType.CharacterSmall, guardianCharacterId);
		}

        public uint GetCurrentLife() { return _currentLifeForView; }
		public int GetMaxLife() { return _battleUser.CurrentMaxLife; }

		public void OnPointerUp(PointerEventData eventData) {
			onPointerUp();
		}

		public void OnPointerDown(PointerEventData eventData) {
		}

		private enum _BackGroundTrigger {
			State1,
			State2,
			State3,
		}

		public GuardianModel GetGuardianModel() {
			return _battleUser.GuardianModel;
		}

		/// <summary>
		/// The local player's own guardian shows no attack-target guide. For the opponent, the
		/// guide object is activated before its start animation plays.
		/// </summary>
		public void OnTargeted() {
			if ( _isSelf ) {
				return;
			}
			_attackTargetGuideAnimatorHandler.CachedGameObject.SetActive(true);
			_attackTargetGuideAnimatorHandler.Play("TargetAttackStart", false);
		}

		public void OnNotTargeted() {
			if ( _isSelf ) {
				return;
			}
			// The guide is hidden only in the end animation's completion callback, so it stays
			// visible while that animation runs.
			_attackTargetGuideAnimatorHandler.Play("TargetAttackEnd", new System.Action(() => {
				_attackTargetGuideAnimatorHandler.CachedGameObject.SetActive(false);
			}),false);
		}

		public void UpdateLifeTextByDelta(int delta) {
			// Works in int and clamps to 0..CurrentMaxLife before the cast back to uint, so a
			// negative result cannot wrap. Example: displayed 3 with delta -5 gives -2, which
			// clamps to 0; displayed 18 with delta +5 and max 20 gives 20.
			var correctLifeValue = Mathf.Clamp((int)_currentLifeForView + delta, 0, _battleUser.CurrentMaxLife);
			_currentLifeForView = (uint)correctLifeValue;
			// The life label receives the clamped displayed value, not the model's life.
			_battleUI.GetLifeController().UpdateLifeLabelByUserId(UserId, _currentLifeForView, true);
		}

		public void PlayDamageSwingAnimation(uint damage) {
			_battleUI.GetLifeController().PlayDamageAnimation(UserId);
			// Damage at or above Config.LARGE_DAMAGE_VALUE plays the big damage state, and
			// anything smaller plays the swing state. The life controller's damage animation plays
			// in both cases.
			if (Config.LARGE_DAMAGE_VALUE <= damage) {
				_frameContainerAnimatorHandler.Play(_FrameContainerAnimationName.GuardianDamageBig.ToString(), false);
			} else {
				_frameContainerAnimatorHandler.Play(_FrameContainerAnimationName.GuardianDamageSwing.ToString(), false);
			}
		}

		public void PlayPowerChangeAnimation(uint updatedPower) { }

		public void PlayLifeChangeAnimation(uint updatedLife) { }

		public void PlayDeadAnimation() {
			_frameContainerAnimatorHandler.Play(
				_FrameContainerAnimationName.GuardianDead.ToString(),
				(string eventName) => {
					if ( eventName == "ZoomBlur" ) {
						_battleUI.GetCameraController().ZoomBlur(_isSelf);
					}
				},
				() => {},
				false
			);
		}

		public void PlayUseGuardianPowerAnimation() {
			_frameContainerAnimatorHandler.Play(_FrameContainerAnimationName.GuardianPowerLaunch.ToString(), false);
		}

		public void ChangeBackgroundAnimation() {
			var curLife = _battleUser.GetCurrentLife();
			var maxLife = (uint)_battleUser.CurrentMaxLife;

			// At zero life the background keeps whatever state it already has.
			if ( curLife == 0 ) {
				return;
			}

			// Three bands: full life plays State1, the dying band plays State3, and anything in
			// between plays State2. Example with max 20: life 20 is State1, 5 is State3, 12 is
			// State2. Each branch plays only when the life container is not already in that state,
			// so repeated calls do not restart it.
			if ( curLife == maxLife ) {
				if ( _lifeContainerAnimatorHandler.IsCurrentAnimation(_BackGroundTrigger.State1.ToString()) == false ) {
					_lifeContainerAnimatorHandler.Play(_BackGroundTrigger.State1.ToString(), false);
					_guardianBaseAnimatorHandler.Play(_BackGroundTrigger.State1.ToString(), false);
					// The tension control handler is optional and is shown only in the dying band.
					if ( _tensionControlAnimatorHandler != null ) {
						_tensionControlAnimatorHandler.CachedGameObject.SetActive(false);
					}
				}
			} else if ( IsDying() ) {
				if ( _lifeContainerAnimatorHandler.IsCurrentAnimation(_BackGroundTrigger.State3.ToString()) == false ) {
					_lifeContainerAnimatorHandler.Play(_BackGroundTrigger.State3.ToString(), false);
					_guardianBaseAnimatorHandler.Play(_BackGroundTrigger.State3.ToString(), false);
					if ( _tensionControlAnimatorHandler != null ) {
						_tensionControlAnimatorHandler.CachedGameObject.SetActive(true);
						_tensionControlAnimatorHandler.Play(_BackGroundTrigger.State3.ToString(), false);	
					}
				}
			} else {
				if ( _lifeContainerAnimatorHandler.IsCurrentAnimation(_BackGroundTrigger.State2.ToString()) == false ) {
					_lifeContainerAnimatorHandler.Play(_BackGroundTrigger.State2.ToString(), false);
					_guardianBaseAnimatorHandler.Play(_BackGroundTrigger.State2.ToString(), false);
					if ( _tensionControlAnimatorHandler != null ) {
						_tensionControlAnimatorHandler.CachedGameObject.SetActive(false);
					}
				}
			}
		}
       
		public void PlayAnimation(string animationName) {
			// Plays the state on each listed handler that has it and skips handlers that lack it.
			_animatorHandlerList.Where(animatorHandler => animatorHandler.HasState(animationName))
				.ToList()
				.ForEach(animatorHandler => {
					animatorHandler.Play(animationName, false);
				});
		}
	}

}
