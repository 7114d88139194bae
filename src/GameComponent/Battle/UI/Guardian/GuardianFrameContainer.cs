/*
 * Manages the guardian frame's decorations. Initialize spawns an appear effect once.
 * SetSpecialFrame picks an optional ranked frame from rank match reward data. An awakening turn
 * counter shows one number object, indexed by turn count, over a normal or injured background.
 * Each count change spawns a per-count countdown effect whose animation swaps in the new number
 * and is then destroyed. Camera shake notifications from the life container are passed on through
 * onCameraShaken.
 */
using Mana.GameComponent.Common.UI;
using UnityEngine;
using Mana.Library.Animation;
using Mana.Resource;
using System.Collections.Generic;
using Mana.Repository.MasterData;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.MasterData;

namespace Mana.GameComponent.Battle.UI.Guardian {
	public class GuardianFrameContainer : GameBehaviour {
		[ SerializeField ]
		private GuardianLifeContainer _guardianLifeContainer;
		[ SerializeField ]
		private Transform _guardianAppearEffectTransform;
		[ SerializeField ]
		private List<GameObject> _AwakeningCountNumList = new List<GameObject>();
		[ SerializeField ]
		private GameObject _SpecialGuardianFrame;
		[ SerializeField ]
		private GameObject _SpecialGuardianBackFrame;
		[ SerializeField ]
		private GameObject _SpecialGuardianFrameFirstStone;
		[ SerializeField ]
		private GameObject _SpecialGuardianFrameSecondStone;
		[ SerializeField ]
		private GameObject _SpecialGuardianFrameThirdStone;
		[ SerializeField ]
		private GameObject _AwakeningCountContainer;
		[ SerializeField ]
		private GameObject _AwakeningCountBGImageNormal;

		[ SerializeField ]
		private GameObject _AwakeningCountBGImageInjured;
		private static readonly uint _INJURED_AWAKENING_COUNT = 1;

		public System.Action onCameraShaken = ()=>{};

		RankMatchRewardRepository _rankMatchRewardRepository = new RankMatchRewardRepository();
        RankMatchRewardIdDesignRepository _rankMatchRewardIdDesignRepository = new RankMatchRewardIdDesignRepository();

		public void Initialize() {
			// Passes the life container's shake notification on to this container's listeners.
			// Each call to Initialize adds another subscription.
			_guardianLifeContainer.onCameraShaken += OnCameraShaken;

			var EffectPrefabName = "GuardianAppearEffect";
			var effectObj = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Guardian/" + EffectPrefabName);
			var spawnedObj = CommonUITools.SpawnPrefab(effectObj, _guardianAppearEffectTransform);
			spawnedObj.name = EffectPrefabName;
		}

		public void SetSpecialFrame(BattleUser battleUser,uint rankMatchId){
			// A user with no ranking is looked up with ranking number 0.
			uint rankinNum = battleUser.Ranking == null ? 0 : (uint)battleUser.Ranking.Value;
			var RankMatchReward = _rankMatchRewardRepository.CreateByRankMatchIdAndRankAndRankingNum(rankMatchId,(uint)battleUser.RankId,(uint)rankinNum);
			// A missing reward, a missing design or an Undef frame type each leave the special
			// frame hidden.
			if(RankMatchReward == null){
				return;
			}
            var rankMatchRewardIdDesign = _rankMatchRewardIdDesignRepository.CreateById(RankMatchReward.ID);
			if(rankMatchRewardIdDesign == null){
				return;
			}
			if(rankMatchRewardIdDesign.BattleSceneGardianFrameType == Mana.Model.RankMatchRewardIdDesign.BattleSceneGardianFrameType.Undef){
				return;
			}

			// Stones add up: GrandMaster shows one, RoyaleMaster two, and LegendMaster all three.
			// A frame type not listed here still turns on the frame and back frame below, with no
			// stones.
			switch(rankMatchRewardIdDesign.BattleSceneGardianFrameType){
				case Mana.Model.RankMatchRewardIdDesign.BattleSceneGardianFrameType.GrandMaster:
					_SpecialGuardianFrameFirstStone.SetActive(true);
					break;
				case Mana.Model.RankMatchRewardIdDesign.BattleSceneGardianFrameType.RoyaleMaster:
					_SpecialGuardianFrameSecondStone.SetActive(true);
					_SpecialGuardianFrameFirstStone.SetActive(true);
					break;
				case Mana.Model.RankMatchRewardIdDesign.BattleSceneGardianFrameType.LegendMaster:
					_SpecialGuardianFrameSecondStone.SetActive(true);
					_SpecialGuardianFrameFirstStone.SetActive(true);
					_SpecialGuardianFrameThirdStone.SetActive(true);
					break;
			}
			_SpecialGuardianFrame.SetActive(true);
			_SpecialGuardianBackFrame.SetActive(true);
		}

		/// <summary>
		/// Shows the container and the number for awakeTurnCount directly, with no countdown
		/// effect.
		/// </summary>
		public void ActivateAwakeningCountContainer(uint awakeTurnCount) {
			_AwakeningCountContainer.SetActive(true);
			_ActivateAwakeningCount(awakeTurnCount);
		}

		public void ChangeAwakeningCount(uint awakeTurnCount, System.Action action = null) {
			_SpawnAwakeningCountDownEffect(awakeTurnCount,action);
		}

		public void DeActivateAwakeningCountContainer() {
			_AwakeningCountContainer.SetActive(false);
		}

		private void _ActivateAwakeningCount(uint awakeTurnCount) {
			// awakeTurnCount is used as an index into _AwakeningCountNumList, so it must be below
			// the list's count; a count of 4 needs at least five entries.
			if (_AwakeningCountNumList.Count <= awakeTurnCount) {
				MANA_ASSERT.Fail(Config.ErrorCode.INVALID_PARAMETERS, "対応していない覚醒カウントです");
			}

			// Counts of 0 and 1 use the injured background; 2 and above use the normal one.
			if (awakeTurnCount <= _INJURED_AWAKENING_COUNT) {
				_AwakeningCountBGImageInjured.SetActive(true);
			} else {
				_AwakeningCountBGImageNormal.SetActive(true);
			}
			_AwakeningCountNumList[(int)awakeTurnCount].SetActive(true);
		}

		/// <summary>
		/// Hides both backgrounds and every number, so that only one can be shown afterwards.
		/// </summary>
		private void _DeActivateAllAwakeningCount() {
			_AwakeningCountBGImageNormal.SetActive(false);
			_AwakeningCountBGImageInjured.SetActive(false);
			_AwakeningCountNumList.ForEach(go => go.SetActive(false));
		}

		private void _SpawnAwakeningCountDownEffect(uint awakeTurnCount, System.Action action = null) {
			// A count of 0 ends the countdown: no number is shown again, and the container is
			// hidden once the effect finishes.
			var shouldDeActivateCountContainer = awakeTurnCount == 0;
			// The prefab name ends with the count, so each count needs its own prefab; count 2
			// loads GuardianAwakeningCount2.
			var go = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.UIEffect, "Guardian/" + "GuardianAwakeningCount" + awakeTurnCount);
			var awakeCountGameObject = CommonUITools.SpawnPrefab(go, _AwakeningCountContainer.transform);
			var animatorHandler = awakeCountGameObject.GetComponent<AnimatorHandler>();
			animatorHandler.Play("Start",
			(str) => {
				_DeActivateAllAwakeningCount();
				if (action != null) {
					action();
				}
				if (!shouldDeActivateCountContainer) {
					_ActivateAwakeningCount(awakeTurnCount);
				}
			},
			() => {
				if (shouldDeActivateCountContainer) {
					DeActivateAwakeningCountContainer ();
				}
				if (awakeCountGameObject != null) {
					GameObject.Destroy(awakeCountGameObject);
				}
			}, false);
		}

		public void OnCameraShaken() {
			onCameraShaken();
		}
	}

}
