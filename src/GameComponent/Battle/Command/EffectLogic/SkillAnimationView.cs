/*
 * Plays a skill's effect prefabs over the battle UI overlay as a chain of stages: trigger,
 * optional cut-in, launch, shot, hit, return shot and return hit. Each stage loads its prefab
 * through one SkillPrefabResourceManager, spawns SkillAnimatorHandler instances at position
 * markers, and gives each handler the next stage's method as its callback; skip paths call the
 * next stage directly. A stage with no configured prefab name or no target markers moves straight
 * on, and a failed load raises onNextAction with null instead. All pending loads share one
 * SerialDisposable, so starting a stage disposes the previous stage's subscription. Handlers get
 * the onNextAction delegate as it is when they are initialized, so listeners must be attached
 * before Play.
 */
using DG.Tweening;
using TeldaRel;
using TeldaRel.Reactive.Core;
using Mana.Framework.UI;
using Mana.GameComponent.Battle.BattleAnimation;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;
using Mana.Model.Battle;
using Mana.Model.Battle.Command;
using Mana.Model.Battle.Skill;
using static Mana.Model.Config;
using Mana.Model.MasterData;
using Mana.Model.SkillAnimation;
using Mana.Repository.MasterData;
using Mana.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;


namespace Mana.GameComponent.Battle.Command.EffectLogic
{
	/// <summary>
	/// スキルを起動したときのアニメーションを制御するクラス
	/// </summary>
	public class SkillAnimationView
	{
		/// <summary>
		/// Suffixes that _GetAnimationName appends to a prefab name, depending on whether the
		/// command's user is the local side or the opponent.
		/// </summary>
		private static readonly string _selfExecutedSkillAnimationSuffix = "_Self";
		private static readonly string _opponentExecutedSkillAnimationSuffix = "_Opponent";

		private BattleUI _battleUI;
		/// <summary>
		/// Only ever asked whether the command's user is the local side, which selects animation
		/// names and shot start offsets.
		/// </summary>
		private BattleInfo _battleInfo;
		/// <summary>
		/// Identifies who ran the skill; its sourceType, userId and fieldIndex decide the origin
		/// markers.
		/// </summary>
		private ViewCommandSource _commandSource;
		private SkillAnimationModel _skillAnimationModel;
		/// <summary>
		/// Decides which markers the shot and hit stages play on, and is handed to every spawned
		/// handler.
		/// </summary>
		private TargetValueSet _targetValueSet;
		/// <summary>
		/// Read only by the return stages, which require it to be non-null when ReturnShot or
		/// ReturnHit is set.
		/// </summary>
		private TargetValueSet _returnTargetValueSet;
		/// <summary>
		/// Overlay container that every spawned handler is parented under; it is fetched once in
		/// the constructor.
		/// </summary>
		private Transform _parentTransform;
		/// <summary>
		/// Once-only latches for the hit, return shot and return hit stages. Several spawned
		/// instances can each call the next stage, and these let only the first call proceed; they
		/// are never reset, so an instance plays its chain once.
		/// </summary>
		private bool _hasPlayedHitEffect = false;
		private bool _hasPlayedReturnShotEffect = false;
		private bool _hasPlayedReturnHitEffect = false;
		/// <summary>
		/// Loads and caches this skill's prefabs; every stage requests its prefab from it by
		/// PrefabType.
		/// </summary>
		private SkillPrefabResourceManager _skillPrefabResourceManager = null;

		/// <summary>
		/// Holds the subscription of the stage currently loading. Assigning a new one disposes the
		/// previous one, and once this holder is disposed, any later assignment is disposed
		/// immediately.
		/// </summary>
		private SerialDisposable _skillLoadSubscription = new SerialDisposable();

		/// <summary>
		/// アニメーションが終了する一歩手前に処理を実行する
		/// </summary>
		public event Action<AnimationEvent> onNextAction = (AnimationEvent a) => { };

		public SkillAnimationView(SkillAnimationModel skillAnimationModel,
		                                 BattleUI battleUI,
		                                 BattleInfo battleInfo,
		                                 ViewCommandSource commandSource,
		                                 TargetValueSet targetValueSet,
		                                 TargetValueSet returnTargetValueSet)
		{
			_skillAnimationModel = skillAnimationModel;
			_battleUI = battleUI;
			_battleInfo = battleInfo;
			_commandSource = commandSource;
			_targetValueSet = targetValueSet;
			_returnTargetValueSet = returnTargetValueSet;

			_parentTransform = _battleUI.GetOverlayContainerRectTransform();

			// 各Prefabのキャッシュを事前読み込み
			var resourceManager = TeldaRel.Singleton<ResourceManager>.Instance;
			_skillPrefabResourceManager = new SkillPrefabResourceManager(resourceManager);
			// The manager is given the model before the caching call and before any stage loads,
			// so it knows which prefabs belong to this skill.
			_skillPrefabResourceManager.SetData(_skillAnimationModel);

			_skillPrefabResourceManager.CacheAsyncAll();
		}

		/// <summary>
		/// Starts the chain at the trigger stage; every later stage runs from a handler callback or
		/// from a skip path.
		/// </summary>
		public void Play()
		{
			this._PlayTriggerEffect();
		}

		private void _PlayTriggerEffect()
		{
			// The origin marker comes from the command source rather than from the targets, and it
			// is resolved before the load starts.
			var triggerPositionMarker = this._GetSourceEffectPositionMarker(_skillAnimationModel.TriggerPositionType);
			var prefabType = SkillPrefabResourceManager.PrefabType.Trigger;

			// Any load exception is swallowed and routed to _OnLoadingError, which ends the chain
			// with onNextAction(null); in that case the stage spawns nothing. Every stage loads
			// this same way.
			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((triggerPrefab) =>
				{
					var triggerAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(triggerPrefab, _parentTransform);
					// The handler receives onNextAction as it is at this moment, plus
					// _PlayCutInEffect as the callback that continues the chain.
					triggerAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayCutInEffect);
					triggerAnimationHandler.CachedTransform.position = triggerPositionMarker.markerTransform.position;
					// Plays the side-specific animator state when the prefab has one, and destroys
					// the instance when its animation finishes.
					triggerAnimationHandler.Play(
						_GetAnimationName(triggerPrefab.name, triggerAnimationHandler),
						onFinish: () => { GameObject.Destroy(triggerAnimationHandler.gameObject); });
				});

			// Replaces, and so disposes, the previous subscription; every stage ends with this
			// same step.
			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		/// <summary>
		/// The cut-in is the only optional stage before launch. An empty CutIn name skips it and
		/// passes null as the event.
		/// </summary>
		private void _PlayCutInEffect(AnimationEvent e)
		{
			// カットインエフェクトが指定されていなければ次のエフェクトの再生に移る
			if (string.IsNullOrEmpty(_skillAnimationModel.CutIn))
			{
				this._PlayLaunchEffect(null);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.CutIn;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((cutInPrefab) =>
				{
					// Unlike the trigger marker, the cut-in marker is looked up inside the load
					// callback.
					var cutInTransform = this._GetSourceEffectPositionMarker(_skillAnimationModel.CutInPositionType).markerTransform;
					var cutInAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(cutInPrefab, _parentTransform);
					cutInAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayLaunchEffect);
					cutInAnimationHandler.CachedTransform.position = cutInTransform.position;
					cutInAnimationHandler.Play(
						_GetAnimationName(cutInPrefab.name, cutInAnimationHandler),
						onFinish: () => { GameObject.Destroy(cutInAnimationHandler.gameObject); });
				});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		private void _PlayLaunchEffect(AnimationEvent e)
		{
			var launchPositionMarker = this._GetSourceEffectPositionMarker(_skillAnimationModel.LaunchPositionType);
			var prefabType = SkillPrefabResourceManager.PrefabType.Launch;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((launchPrefab) =>
				{
					var launchAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(launchPrefab, _parentTransform);
					// Launch continues to the shot stage, where ShotType chooses the path.
					launchAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayShotEffect);
					launchAnimationHandler.CachedTransform.position = launchPositionMarker.markerTransform.position;
					launchAnimationHandler.Play(
						_GetAnimationName(launchPrefab.name, launchAnimationHandler),
						onFinish: () => { GameObject.Destroy(launchAnimationHandler.gameObject); });
				});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		private void _PlayShotEffect(AnimationEvent e)
		{
			// DIRECTIVITY flies from the launch marker to each target marker, NON_DIRECTIVITY
			// plays in place at each target marker, and NOP goes straight to the hit stage. Any
			// other value throws NotImplementedException.
			switch (_skillAnimationModel.ShotType)
			{
				case ShotType.DIRECTIVITY:
					this._PlayDirectivityShotEffect();
					break;
				case ShotType.NON_DIRECTIVITY:
					this._PlayNonDirectivityShotEffect();
					break;
				case ShotType.NOP:
					// ShotEffectはオプションなのでnilの場合はHitEffectの処理へ進む
					this._PlayHitEffect(null);
					break;
				default:
					throw new NotImplementedException(_skillAnimationModel.ShotType.ToString());
			}
		}

		private void _PlayDirectivityShotEffect()
		{
			// A directional shot leaves from the same marker the launch effect was placed at.
			var sourceTransform = this._GetSourceEffectPositionMarker(_skillAnimationModel.LaunchPositionType).markerTransform;
			var effectPositionMarkerList = this._GetEffectPositionMarkerList(_skillAnimationModel.ShotPositionType);

			// 次に再生するパーティクルが0件の場合はShotEffect自体が未登録という意味なので、本体再生の処理へ進む
			if (effectPositionMarkerList.Count == 0)
			{
				this._PlayHitEffect(null);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.Shot;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((shotPrefab) =>
			{
				// One shot instance is spawned per target marker, and each is given
				// _PlayHitEffect; the hit latch stops the repeated callbacks from replaying the
				// hit stage.
				effectPositionMarkerList.ForEach((effectPositionMarker) =>
				{
					var shotAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(shotPrefab, _parentTransform);
					MANA_ASSERT.IsNotNull(shotAnimationHandler, "SkillAnimationHandlerがShot Prefabにアタッチされていません");
					shotAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayHitEffect);

					var shotParam = shotAnimationHandler.GetComponent<ShotParam>();
					var shotParamManager = shotAnimationHandler.GetComponent<ShotParamManager>();
					// Selects which configured start offset is added below: InitialLocalPosition
					// for the local side, GetOpponentInitialLocalPosition otherwise.
					var isSelfUser = _battleInfo.IsSelfUser(_commandSource.userId);

					// A shot prefab carries either a ShotParam, driven through its trail logic, or
					// a ShotParamManager that receives both endpoints and the side. A prefab with
					// neither fails the assert.
					if (shotParam != null)
					{
						// ITrailEffectLogicを実装しているコンポーネントがついている場合
						shotParam.CachedTransform.position = sourceTransform.position;

						if (isSelfUser)
						{
							// The offset is added to the local position after the world position
							// is set, so it is relative to the launch marker.
							shotParam.CachedTransform.localPosition += shotParam.InitialLocalPosition;
						}
						else
						{
							shotParam.CachedTransform.localPosition += shotParam.GetOpponentInitialLocalPosition();
						}

						// TrailEffectLogicの設定では飛行先の指定のみなので、再生時に出射元を再度指定し直す
						shotParam.GetShotTrailLogic().ShowEffect(
							shotParam.CachedTransform,
							effectPositionMarker.markerTransform.position,
							shotParam.ShouldLookAtTarget);
					}
					else if (shotParamManager != null)
					{
						// ShotParamManagerがついている場合
						shotParamManager.CachedTransform.position = sourceTransform.position;
						// The manager gets the unadjusted launch position and the side flag; this
						// class adds no offset on this path.
						shotParamManager.Play(
							sourceTransform.position,
							effectPositionMarker.markerTransform.position,
							isSelfUser);
					}
					else
					{
						MANA_ASSERT.Fail(ErrorCode.IS_NULL, "ShotParamコンポーネントもしくはShotParamManagerがShot Prefabにアタッチされていません");
					}

					shotAnimationHandler.Play(
						_GetAnimationName(shotPrefab.name, shotAnimationHandler),
						onFinish: () => { GameObject.Destroy(shotAnimationHandler.gameObject); });
				});
			});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		private void _PlayNonDirectivityShotEffect()
		{
			// Non-directional shots have no origin, so only the target markers are needed.
			var effectPositionMarkerList = this._GetEffectPositionMarkerList(_skillAnimationModel.ShotPositionType);

			// 次に再生するパーティクルが0件の場合はShotEffect自体が未登録という意味なので、本体再生の処理へ進む
			if (effectPositionMarkerList.Count == 0)
			{
				this._PlayHitEffect(null);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.Shot;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((shotPrefab) =>
				{
					effectPositionMarkerList.ForEach((effectPositionMarker) =>
				{
					var shotAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(shotPrefab, _parentTransform);
					MANA_ASSERT.IsNotNull(shotAnimationHandler, "SkillAnimationHandlerがShot Prefabにアタッチされていません");
					shotAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayHitEffect);
					shotAnimationHandler.CachedTransform.position = effectPositionMarker.markerTransform.position;

					var directionSwitcher = shotAnimationHandler.GetComponent<DirectionSwitcher>();
					if (directionSwitcher != null)
					{
						// Adjusts the X direction from the marker's columnEdgeType when the prefab
						// has a DirectionSwitcher; prefabs without one are left as spawned.
						directionSwitcher.SwitchDirectionX(effectPositionMarker.columnEdgeType);
					}

					shotAnimationHandler.Play(
						_GetAnimationName(shotPrefab.name, shotAnimationHandler),
						onFinish: () => { GameObject.Destroy(shotAnimationHandler.gameObject); });
				});
			});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		/// <summary>
		/// Spawns one hit instance on each HitPositionType marker, and each instance continues to
		/// the return shot stage.
		/// </summary>
		private void _PlayHitEffect(AnimationEvent e)
		{
			// タイミングの問題でpositionTypeがNONになるケースへの対処として、Hitが2度呼ばれても通常のHitは一度だけ呼び出す様にする
			if (_hasPlayedHitEffect)
			{
				return;
			}
			// The latch is set before any lookup, so calls that arrive while this stage is still
			// loading also return early.
			_hasPlayedHitEffect = true;

			// Markers come from HitPositionType applied to the skill's targets; the return stages
			// use the same position type.
			var effectTargetList = this._GetEffectPositionMarkerList(_skillAnimationModel.HitPositionType);

			// 次に再生するパーティクルが0件の場合はHitEffect自体が未登録という意味なので、本体再生の処理へ進む
			if (effectTargetList.Count == 0)
			{
				// With no hit markers the chain still moves on, so the return stages and the final
				// onNextAction are still reached.
				this._PlayReturnShotEffect(null);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.Hit;


			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((hitPrefab) =>
				{
					effectTargetList.ForEach((effectTarget) =>
					{
						var hitAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(hitPrefab, _parentTransform);
						MANA_ASSERT.IsNotNull(hitAnimationHandler, "SkillAnimationHandlerがHit Prefabにアタッチされていません");
						hitAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayReturnShotEffect);
						hitAnimationHandler.CachedTransform.position = effectTarget.markerTransform.position;

						var directionSwitcher = hitAnimationHandler.GetComponent<DirectionSwitcher>();
						if (directionSwitcher != null)
						{
							directionSwitcher.SwitchDirectionX(effectTarget.columnEdgeType);
						}

						hitAnimationHandler.Play(
							_GetAnimationName(hitPrefab.name, hitAnimationHandler),
							onFinish: () => { GameObject.Destroy(hitAnimationHandler.gameObject); });
					});
				});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		private void _PlayReturnShotEffect(AnimationEvent e)
		{
			// タイミングの問題でpositionTypeがNONになるケースへの対処として、ReturnShotが2度呼ばれても通常のReturnShotは一度だけ呼び出す様にする
			if (_hasPlayedReturnShotEffect)
			{
				return;
			}
			_hasPlayedReturnShotEffect = true;

			var returnShotName = _skillAnimationModel.ReturnShot;

			// returnShotTypeが空ならエフェクトなしと判断して次に進む
			if (string.IsNullOrEmpty(returnShotName))
			{
				this._PlayReturnHitEffect(null);
				return;
			}

			// Reached only when ReturnShot is set, so a return target set is needed only for
			// skills that have a return shot.
			var targetTransform = this._GetReturnTargetEffectPositionMarker().markerTransform;
			// Return shots start from the hit markers and all fly to the single return target.
			var effectPositionMarkerList = this._GetEffectPositionMarkerList(_skillAnimationModel.HitPositionType);

			// 対象が存在しない場合は戻りShotエフェクトは出ない
			if (effectPositionMarkerList.Count == 0)
			{
				this._PlayReturnHitEffect(null);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.ReturnShot;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((shotPrefab) =>
				{
					effectPositionMarkerList.ForEach((effectPositionMarker) =>
					{
						var shotAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(shotPrefab, _parentTransform);
						MANA_ASSERT.IsNotNull(shotAnimationHandler, "SkillAnimationHandlerコンポーネントがReturnShot Prefabにアタッチされていません");
						shotAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, _PlayReturnHitEffect);

						var shotParam = shotAnimationHandler.GetComponent<ShotParam>();
						// Unlike the forward shot, a return shot requires a ShotParam;
						// ShotParamManager is not handled here.
						MANA_ASSERT.IsNotNull(shotParam, "ShotParamコンポーネントがReturnShot Prefabにアタッチされていません");
						shotAnimationHandler.CachedTransform.position = effectPositionMarker.markerTransform.position;

						if (_battleInfo.IsSelfUser(_commandSource.userId))
						{
							// As with the forward shot, the side offset is added after placement,
							// so it is relative to the hit marker.
							shotAnimationHandler.CachedTransform.localPosition += shotParam.InitialLocalPosition;
						}
						else
						{
							shotAnimationHandler.CachedTransform.localPosition += shotParam.GetOpponentInitialLocalPosition();
						}

						// TrailEffectLogicの設定では飛行先の指定のみなので、再生時に出射元を再度指定し直す
						shotParam.GetShotTrailLogic().ShowEffect(
							shotAnimationHandler.CachedTransform,
							targetTransform.position,
							shotParam.ShouldLookAtTarget);

						shotAnimationHandler.Play(
							_GetAnimationName(shotPrefab.name, shotAnimationHandler),
							onFinish: () => { GameObject.Destroy(shotAnimationHandler.gameObject); });
					});
				});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		private void _PlayReturnHitEffect(AnimationEvent e)
		{
			// タイミングの問題でpositionTypeがNONになるケースへの対処として、ReturnHitが2度呼ばれても通常のReturnHitは一度だけ呼び出す様にする
			if (_hasPlayedReturnHitEffect)
			{
				return;
			}
			_hasPlayedReturnHitEffect = true;

			var returnHitName = _skillAnimationModel.ReturnHit;

			// returnHitTypeが空ならエフェクトなしと判断して次に進む
			if (string.IsNullOrEmpty(returnHitName))
			{
				// Ends the chain by raising onNextAction with the event that led here; that event
				// is null when this stage was reached through a skip path.
				this.onNextAction(e);
				return;
			}

			var effectTargetList = this._GetEffectPositionMarkerList(_skillAnimationModel.HitPositionType);

			if (effectTargetList.Count == 0)
			{
				this.onNextAction(e);
				return;
			}

			var prefabType = SkillPrefabResourceManager.PrefabType.ReturnHit;

			var skillLoadDisposable = _skillPrefabResourceManager.LoadAsync(prefabType, false)
				.CatchIgnoreIf((ex) => true, _OnLoadingError)
				.Subscribe((hitPrefab) =>
				{
					// Only one instance is spawned, at the return target, however many hit markers
					// exist.
					var targetTransform = this._GetReturnTargetEffectPositionMarker().markerTransform;
					var effectTarget = effectTargetList.First();
					var hitAnimationHandler = CommonUITools.SpawnPrefab<SkillAnimatorHandler>(hitPrefab, _parentTransform);
					MANA_ASSERT.IsNotNull(hitAnimationHandler, "SkillAnimationHandlerコンポーネントがReturnHit Prefabにアタッチされていません");
					// The null callback makes this the last stage; from here, only onNextAction
					// reaches the caller.
					hitAnimationHandler.Initialize(_battleUI, _commandSource, _targetValueSet, onNextAction, null);
					hitAnimationHandler.CachedTransform.position = targetTransform.position;
					hitAnimationHandler.Play(
						_GetAnimationName(hitPrefab.name, hitAnimationHandler),
						onFinish: () => { GameObject.Destroy(hitAnimationHandler.gameObject); });

					// Disposes the shared holder once the last instance is spawned. If the load
					// emitted synchronously, the assignment below then lands on an already
					// disposed holder and disposes the finished subscription at once.
					_skillLoadSubscription.Dispose();
				});

			_skillLoadSubscription.Disposable = skillLoadDisposable;
		}

		/// <summary>
		/// Prefers the prefab name plus the side suffix and falls back to the bare prefab name. For
		/// a prefab "Fire" played by the opponent, it returns "Fire_Opponent" if the animator has
		/// that state, otherwise "Fire".
		/// </summary>
		private string _GetAnimationName(string baseAnimationName, BattleAnimatorHandler animatorHandler)
		{
			string animationName = null;
			if (_battleInfo.IsSelfUser(_commandSource.userId))
			{
				animationName = baseAnimationName + _selfExecutedSkillAnimationSuffix;
			}
			else
			{
				animationName = baseAnimationName + _opponentExecutedSkillAnimationSuffix;
			}

			if (animatorHandler.HasState(animationName))
			{
				return animationName;
			}
			else
			{
				return baseAnimationName;
			}
		}

		/// <summary>
		/// Resolves markers from the skill's own target set. An empty result means there is nothing
		/// to play, and the calling stage skips ahead.
		/// </summary>
		private List<EffectPositionMarker> _GetEffectPositionMarkerList(Model.SkillAnimation.PositionType positionType)
		{
			return _battleUI.GetEffectPositionController().GetEffectPositionMarkerList(positionType, _targetValueSet);
		}

		/// <summary>
		/// Builds a target set that points at the command source itself, so the returned marker is
		/// an origin rather than a target.
		/// </summary>
		private EffectPositionMarker _GetSourceEffectPositionMarker(Model.SkillAnimation.PositionType positionType)
		{
			BattleTargetInfo battleTargetInfo;
			// Player, GuardianPower and BattleUserAbility all aim at the user; a UserCard aims at
			// the field slot fieldIndex on that user's side. Any other source type throws
			// NotImplementedException.
			switch (_commandSource.sourceType)
			{
				case ViewCommandSource.SourceType.Player:
					battleTargetInfo = new BattleTargetInfo(_commandSource.userId, _commandSource.userId);
					break;
				case ViewCommandSource.SourceType.UserCard:
					battleTargetInfo = new BattleTargetInfo(_commandSource.userId, new TargetFieldArea(_commandSource.fieldIndex, _commandSource.userId));
					break;
				case ViewCommandSource.SourceType.GuardianPower:
					battleTargetInfo = new BattleTargetInfo(_commandSource.userId, _commandSource.userId);
					break;
                case ViewCommandSource.SourceType.BattleUserAbility:
                    battleTargetInfo = new BattleTargetInfo(_commandSource.userId, _commandSource.userId);
                    break;
				default:
					throw new NotImplementedException(_commandSource.sourceType.ToString());
			}

			// Only the target info matters here; the skill type is Undef, the numbers are zero and
			// the flags are false.
			var targetValueSet = new TargetValueSet(battleTargetInfo, SkillType.Undef, 0, 0, 0, false, false);

			// スキルカットインシークエンスは出射元を知っている必要があるので、_GetEffectPositionMarkerListで
			// EACH_TARGETを判断できないように回避する
			MANA_ASSERT.IsFalse(positionType == Model.SkillAnimation.PositionType.NOP, ErrorCode.INVALID_PARAMETERS, "カットインエフェクトにPositionType: " + Model.SkillAnimation.PositionType.NOP.ToString() + "が指定されています");

			// A single marker is asked for, because an origin is one point even when the skill
			// hits several targets.
			return _battleUI.GetEffectPositionController().GetSingleEffectPositionMarker(
				positionType,
				targetValueSet);
		}

		private EffectPositionMarker _GetReturnTargetEffectPositionMarker()
		{
			MANA_ASSERT.IsNotNull(_returnTargetValueSet, "ReturnShot/ReturnHit を使うときは戻り先をプログラムで指定する必要があります");

			// Always uses EACH_TARGET with the return target set, so the return point is whatever
			// that set names.
			return _battleUI.GetEffectPositionController().GetSingleEffectPositionMarker(
				Model.SkillAnimation.PositionType.EACH_TARGET,
				_returnTargetValueSet);
		}

		/// <summary>
		/// Every stage's load error comes here. The exception is dropped and onNextAction is raised
		/// with null, so a waiting SubSkillView stops waiting instead of running into its timeout.
		/// </summary>
		private void _OnLoadingError(Exception ex)
		{
			onNextAction(null);
		}

		/// <summary>
		/// Calls to this method are removed at compile time unless LOG_ENABLED or DEVELOPMENT_BUILD
		/// is defined; log is a format string filled from addparams.
		/// </summary>
		[System.Diagnostics.Conditional("LOG_ENABLED"), System.Diagnostics.Conditional("DEVELOPMENT_BUILD")]
		private void _ShowDebugMessage(string log, params object[] addparams)
		{
			var message = string.Format(log, addparams);
			Toast.Show(message);
		}
	}
}
