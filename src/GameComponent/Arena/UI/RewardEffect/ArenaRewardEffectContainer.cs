/*
 * Runs the arena reward presentation: an egg chosen by win count, an optional grade-up, an opening
 * that waits for a tap, the reward display and a closing door. SetEgg must run first, since the
 * later steps play on the egg handler it creates and read the win count it stores.
 * StartRewardEffect arms the tap, OnClickTouchHandler raises onEggOpenBegin once, and
 * PlayEggOpenEffect shows the rewards. OnRewardOKClicked removes the egg objects, fades the
 * rewards out and plays the door animation, which raises onRewardEffectEnd and then closes the
 * container.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mana.GameComponent.Arena.Controller.ViewController;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.GameComponent.Common.UI;
using Mana.Model.Battle;
using Mana.Library.Animation;
using Mana.Library;
using Mana.Resource;
using Mana.GameComponent.Common.Sound;

namespace Mana.GameComponent.Arena.UI.RewardEffect {
	public class ArenaRewardEffectContainer : GameBehaviour {
		[SerializeField] private Transform _arenaRewardBgParentTransform;
		[SerializeField] private Transform _arenaEggOpenBackParentTransform;
		[SerializeField] private Transform _arenaEggParentTransform;
		[SerializeField] private Transform _arenaEggGradeUpParentTransform;
		[SerializeField] private Transform _arenaEggOpenParentTransform;
		[SerializeField] private Transform _arenaDoorCloseParentTransform;
		[SerializeField] private GameObject _arenaDoorClosePrefab;
		[SerializeField] private GameObject _arenaGetRewardContainer;
		[SerializeField] private List<ArenaRewardLayoutContainer> _arenaRewardLayoutContainerList;
		[SerializeField] private UIGameButton _touchHandler;

		#region Audio

		private static readonly string _EGG_OPEN_SE_NAME1 = "arn_open_egg1";
		private static readonly string _EGG_OPEN_SE_NAME2 = "arn_open_egg2";
		private static readonly string _EGG_OPEN_SE_NAME3 = "arn_open_egg3";
		/// <summary>
		/// Maps a win count to the egg-open sound: 0 to 7 use the first sound, 8 and 9 the second,
		/// and 10 the third, so a win count of 9 plays arn_open_egg2. Counts outside 0 to 10 have
		/// no entry, and PlayEggOpenEffect then plays no open sound.
		/// </summary>
		private static readonly Dictionary<int, string> _WIN_NUM_TO_EGG_OPEN_SE_MAP = new Dictionary<int, string>() {
			{ 0, _EGG_OPEN_SE_NAME1 },
			{ 1, _EGG_OPEN_SE_NAME1 },
			{ 2, _EGG_OPEN_SE_NAME1 },
			{ 3, _EGG_OPEN_SE_NAME1 },
			{ 4, _EGG_OPEN_SE_NAME1 },
			{ 5, _EGG_OPEN_SE_NAME1 },
			{ 6, _EGG_OPEN_SE_NAME1 },
			{ 7, _EGG_OPEN_SE_NAME1 },
			{ 8, _EGG_OPEN_SE_NAME2 },
			{ 9, _EGG_OPEN_SE_NAME2 },
			{ 10, _EGG_OPEN_SE_NAME3 },
		};

		#endregion

		/// <summary>
		/// Each member's name, through ToString, is the animation name handed to the egg handlers'
		/// Play, so renaming a member changes which animation is requested.
		/// </summary>
		public enum ArenaEggTrigger {
			StandBy,                // 待機中
			GradeUpVanish,          // グレードアップ消失
			GradeUp,                // グレードアップ
			OpenBefore,             // 開け開始
			OpenStay,               // 開け中
			Open,                   // 開け終了
		}
		
		/// <summary>
		/// Set when the egg reaches OpenStay and cleared by the first tap, so OnClickTouchHandler
		/// raises onEggOpenBegin at most once per StartRewardEffect.
		/// </summary>
		private bool _waitForTouchEgg;
		private int _winCount;

		private AnimatorHandler _eggAnimatorHandler;
		private AnimatorHandler _eggOpenBackAnimatorHandler;
		private AnimatorHandler _eggOpenAnimatorHandler;

		private ArenaRewardLayoutContainer _arenaRewardLayoutContainer;

		private GameObject _arenaRewardBg;

		public event Action onEggOpenBegin = () => { };
		public event Action onRewardEffectEnd = () => { };

		private CanvasGroup _canvasGroup;
		private CanvasGroup _CanvasGroup {
			get {
				if (_canvasGroup == null) {
					_canvasGroup = GetComponent<CanvasGroup>();
				}
				return _canvasGroup;
			}
		}

		public void Open() {
			CachedGameObject.SetActive(true);
		}

		/// <summary>
		/// Raycast blocking is turned off before deactivating, so a later Open takes no input until
		/// EnableTouch(true) is called.
		/// </summary>
		public void Close() {
			EnableTouch(false);
			CachedGameObject.SetActive(false);
		}

		public void EnableTouch(bool isEnabled) {
			_CanvasGroup.blocksRaycasts = isEnabled;
		}

		public void EnableEggOpenTouchHandler(bool isEnabled) {
			_touchHandler.enabled = isEnabled;
		}

		/// <summary>
		/// Replaces the current egg with the prefab named ArenaEgg plus the win count, for example
		/// ArenaEgg3 for 3 wins, and plays the given trigger, which is StandBy by default.
		/// </summary>
		public void SetEgg(int winCount, ArenaEggTrigger arenaEggTrigger = ArenaEggTrigger.StandBy, Action onAnimationEnd = null) {
			_winCount = winCount;

			// 卵の状態が既に出来ていたら削除する
			if (_eggAnimatorHandler != null) {
				UnityEngine.Object.Destroy(_eggAnimatorHandler.CachedGameObject);
			}

			var eggPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaEgg, string.Format("ArenaEgg{0}", winCount));
			_eggAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(eggPrefab, _arenaEggParentTransform, true);
			_eggAnimatorHandler.Play(arenaEggTrigger.ToString(), onAnimationEnd);
		}

		/// <summary>
		/// The vanish effect and the current egg's GradeUpVanish play together. Only when the egg's
		/// vanish ends is the grade-up effect spawned and the egg replaced through SetEgg with
		/// GradeUp, which also stores afterWinCount. onAnimationEnd goes to the new egg's
		/// animation, not to the effects.
		/// </summary>
		public void StartGradeUpEffect(int afterWinCount, Action onAnimationEnd = null) {
			
			var eggGradeUpPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaEggGradeUp, string.Format("EggGradeUp{0}", afterWinCount));
			var eggGradeUpVanishPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaEggGradeUp, string.Format("EggGradeUpVanish{0}", afterWinCount));
			var eggGradeUpVanishAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(eggGradeUpVanishPrefab, _arenaEggGradeUpParentTransform, true);
			eggGradeUpVanishAnimatorHandler.Play(ArenaEggTrigger.GradeUpVanish.ToString(), () => {
				UnityEngine.Object.Destroy(eggGradeUpVanishAnimatorHandler.CachedGameObject);
			});

			_eggAnimatorHandler.Play(ArenaEggTrigger.GradeUpVanish.ToString(), () => {
				var eggGradeUpAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(eggGradeUpPrefab, _arenaEggGradeUpParentTransform, true);
				eggGradeUpAnimatorHandler.Play(ArenaEggTrigger.GradeUp.ToString(), () => { UnityEngine.Object.Destroy(eggGradeUpAnimatorHandler.CachedGameObject); });

				SetEgg(afterWinCount, ArenaEggTrigger.GradeUp, onAnimationEnd);
			});
		}

		/// <summary>
		/// Uses the stored win count for the EggOpenBack prefab. The egg and its back effect go
		/// through OpenBefore and then OpenStay together, and the tap is armed and onAnimationEnd
		/// run only after the egg's OpenStay ends.
		/// </summary>
		public void StartRewardEffect(Action onAnimationEnd = null) {
			GameAudioManager.Instance.StopSE(GameAudioManager.BankType.SE_Common, "arn_open_egg_wait");
			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "arn_open_egg_wait", true);

			// The background is spawned on the first run only and reused on later runs.
			if (_arenaRewardBg == null) {
				var arenaRewardBgPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaRewardBg, "ArenaRewardBg");
				_arenaRewardBg = CommonUITools.SpawnPrefab(arenaRewardBgPrefab, _arenaRewardBgParentTransform);
			}
			
			var eggOpenBackPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaEggOpen, string.Format("EggOpenBack{0}", _winCount));
			_eggOpenBackAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(eggOpenBackPrefab, _arenaEggOpenBackParentTransform, true);
			_eggOpenBackAnimatorHandler.Play(ArenaEggTrigger.OpenBefore.ToString());

			_eggAnimatorHandler.Play(ArenaEggTrigger.OpenBefore.ToString(), () => {
				_eggOpenBackAnimatorHandler.Play(ArenaEggTrigger.OpenStay.ToString());

				_eggAnimatorHandler.Play(ArenaEggTrigger.OpenStay.ToString(), () => {
					_waitForTouchEgg = true;
					EnableEggOpenTouchHandler(true);
					EnableTouch(true);
					onAnimationEnd.Run();
				});
			});
		}
		
		/// <summary>
		/// Stops the wait sound, plays the win-count sound and the Open animation on the egg and
		/// its back effect, and spawns the EggOpen effect for the same win count.
		/// </summary>
		public void PlayEggOpenEffect(List<ArenaRewardInfo> rewardInfoList) {
			GameAudioManager.Instance.StopSE(GameAudioManager.BankType.SE_Common, "arn_open_egg_wait");
			if (_WIN_NUM_TO_EGG_OPEN_SE_MAP.ContainsKey (_winCount) == true) {
				GameAudioManager.Instance.PlaySE (GameAudioManager.BankType.SE_Common, _WIN_NUM_TO_EGG_OPEN_SE_MAP [_winCount]);
			}
			_eggAnimatorHandler.Play(ArenaEggTrigger.Open.ToString());
			_eggOpenBackAnimatorHandler.Play(ArenaEggTrigger.Open.ToString());

			var eggOpenPrefab = TeldaRel.Singleton<ResourceManager>.Instance.LoadPrefab(ResourceManager.PrefabType.ArenaEggOpen, string.Format("EggOpen{0}", _winCount));
			_eggOpenAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(eggOpenPrefab, _arenaEggOpenParentTransform, true);

			// The first callback fades the reward panel in, fills the layout for the reward count
			// and destroys the egg, while the second callback destroys the open effect itself.
			_eggOpenAnimatorHandler.PlayWithNext(ArenaEggTrigger.Open.ToString(), () => {
				_arenaGetRewardContainer.SetActive(true);

				var stampAnimatorHandler = _arenaGetRewardContainer.GetComponent<AnimatorHandler>();
				stampAnimatorHandler.Play("FadeIn");

				// There is one layout per reward count: N rewards use index N minus 1, so 3
				// rewards use index 2. The list needs at least one reward and no more rewards than
				// there are layouts.
				_arenaRewardLayoutContainer = _arenaRewardLayoutContainerList[rewardInfoList.Count - 1];
				_arenaRewardLayoutContainer.Initialize(rewardInfoList);

				UnityEngine.Object.Destroy(_eggAnimatorHandler.CachedGameObject);
			}, () => {
				UnityEngine.Object.Destroy(_eggOpenAnimatorHandler.CachedGameObject);
			});
		}

		/// <summary>
		/// Ignores taps until StartRewardEffect has armed the egg, and disarms it before raising
		/// the event so that a second tap does nothing.
		/// </summary>
		public void OnClickTouchHandler() {
			if (_waitForTouchEgg == false)
				return;
			_waitForTouchEgg = false;

			EnableEggOpenTouchHandler(false);

			onEggOpenBegin();
		}

		public void OnRewardOKClicked() {
			_FinishRewardEffect();
		}

		private void _FinishRewardEffect() {
			// 卵を削除する
			if (_eggAnimatorHandler != null) {
				UnityEngine.Object.Destroy(_eggAnimatorHandler.CachedGameObject);
			}

			if (_eggOpenAnimatorHandler != null) {
				UnityEngine.Object.Destroy(_eggOpenAnimatorHandler.CachedGameObject);
			}

			if (_eggOpenBackAnimatorHandler != null) {
				UnityEngine.Object.Destroy(_eggOpenBackAnimatorHandler.CachedGameObject);
			}

			EnableTouch(false);
			var stampAnimatorHandler = _arenaGetRewardContainer.GetComponent<AnimatorHandler>();
			// The layout's reward UIs are destroyed only after the fade-out ends, so they stay
			// visible while fading.
			stampAnimatorHandler.Play("FadeOut", () => {
				if (_arenaRewardLayoutContainer != null) {
					_arenaRewardLayoutContainer.Reset();
					_arenaRewardLayoutContainer = null;
				}

				_arenaGetRewardContainer.SetActive(false);
			});

			GameAudioManager.Instance.PlaySE(GameAudioManager.BankType.SE_Common, "arn_door_close");
			var doorAnimatorHandler = CommonUITools.SpawnPrefab<AnimatorHandler>(_arenaDoorClosePrefab, _arenaDoorCloseParentTransform, true);
			// onRewardEffectEnd fires from the first callback. The second callback destroys the
			// door object and calls Close, which also clears raycast blocking.
			doorAnimatorHandler.PlayWithNext("ArenaDoorClose", () => {
				onRewardEffectEnd();
			}, () => {
				UnityEngine.Object.Destroy(doorAnimatorHandler.CachedGameObject);
				Close();
			});
		}
	}
}
