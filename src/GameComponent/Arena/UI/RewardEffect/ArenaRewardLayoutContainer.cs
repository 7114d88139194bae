/*
 * Fills one reward layout by spawning the shared reward UI prefab once per reward info under its
 * own slot transform, and Reset destroys those UIs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Mana.Model.Arena;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Arena.Controller.ViewController;

namespace Mana.GameComponent.Arena.UI.RewardEffect {
	public class ArenaRewardLayoutContainer : GameBehaviour {
		[SerializeField] private List<Transform> _rewardParentTransformList;
		[SerializeField] private GameObject _arenaRewardCommonUIPrefab;

		private List<ArenaRewardCommonUI> _arenaRewardCommonUIList;

		public void Initialize(List<ArenaRewardInfo> arenaRewardInfoList) {
			_arenaRewardCommonUIList = new List<ArenaRewardCommonUI>();

			// The reward at index i goes into slot i, so the list may not hold more rewards than
			// there are slot transforms.
			arenaRewardInfoList.Select((arenaRewardInfo, index) => new { arenaRewardInfo, index }).ToList()
				.ForEach(element => {
					var rewardParentTransform = _rewardParentTransformList[element.index];

					var arenaRewardUI = CommonUITools.SpawnPrefab<ArenaRewardCommonUI>(_arenaRewardCommonUIPrefab, rewardParentTransform, true);
					arenaRewardUI.Initialize(element.arenaRewardInfo);

					_arenaRewardCommonUIList.Add(arenaRewardUI);
				});
		}

		public void Reset() {
			// Initialize must run before Reset, which walks the list Initialize creates. The copy
			// is destroyed through, and then the list is cleared.
			_arenaRewardCommonUIList.ToList()
				.ForEach(obj => UnityEngine.Object.Destroy(obj.CachedGameObject));
			_arenaRewardCommonUIList.Clear();
		}
	}
}
