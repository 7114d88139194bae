/*
 * Shows a rank change. DeployRankIcon spawns icon prefabs for the previous and next rank under
 * their own parents, and ChangeRankName writes the localized rank name into two text fields.
 * RankUpAnimation and RankDownAnimation play the matching trigger on the container's
 * AnimatorHandler and hand the callback on. Awake caches that handler, so the animation methods
 * rely on Awake having run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Mana.Library.Animation;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.Resource;
using Mana.Framework.GameComponent;

namespace Mana.GameComponent.Battle.UI.Result
{
	/// <summary>
	/// Ensures the GetComponent lookup in Awake finds an AnimatorHandler.
	/// </summary>
	[RequireComponent(typeof(AnimatorHandler))]
	public class RankContainer : GameBehaviour
	{
		[SerializeField]
		private Transform _previousRankParentTransform;

		[SerializeField]
		private Transform _nextRankParentTransform;

		[SerializeField]
		private Text _rankNameText;

		[SerializeField]
		private Text _srankNameText;

		private AnimatorHandler _containerHandler;

		private string _previousRankName;
		private string _nextRankName;

		private enum _Trigger
		{
			IconRankUp,
			IconRankDown,
		}

		private void Awake()
		{
			this._containerHandler = GetComponent<AnimatorHandler>();
		}

		/// <summary>
		/// The same ID picks both the prefab and the texture. Each call spawns two new icons, and
		/// nothing here removes earlier ones.
		/// </summary>
		public void DeployRankIcon(uint previousRankId, uint nextRankId)
		{
			var prefabPrev = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.IconRank, previousRankId);
			var prevIconRank = CommonUITools.SpawnPrefab<IconRank>(prefabPrev, _previousRankParentTransform);
			prevIconRank.SetRankIconImage(previousRankId);

			var prefabNext = ResourceManager.Instance.LoadPrefab(ResourceManager.PrefabType.IconRank, nextRankId);
			var nextIconRank = CommonUITools.SpawnPrefab<IconRank>(prefabNext, _nextRankParentTransform);
			nextIconRank.SetRankIconImage(nextRankId);
		}

		public void ChangeRankName(string rankName)
		{
			//メジャーリーグ　等
			this._rankNameText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RANK_TEXT", rankName);
			// Both fields get the same formatted rank name.
			this._srankNameText.text = GameSingleton<LocalizationManager>.Instance.GetText("COMMON_RANK_TEXT", rankName);
		}

		public void RankUpAnimation(Action callback)
		{
			this._containerHandler.PlayWithNext(_Trigger.IconRankUp.ToString(), callback);
		}

		public void RankDownAnimation(Action callback)
		{
			this._containerHandler.PlayWithNext(_Trigger.IconRankDown.ToString(), callback);
		}
	}
}
