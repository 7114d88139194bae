/*
 * Shows a rank icon: SetRankIconImage loads the RankIcon texture for the given rank ID into the
 * RawImage.
 */
using UnityEngine;
using UnityEngine.UI;
using Mana.Resource;
using Mana.GameComponent.Common;

namespace Mana.GameComponent.Battle.UI.Result
{
	public class IconRank : GameBehaviour
	{
		[SerializeField]
		private RawImage _rawImage;

		public void SetRankIconImage(uint rankId)
		{
			this._rawImage.texture = TeldaRel.Singleton<ResourceManager>.Instance.LoadTexture<Texture>(ResourceManager.TextureType.RankIcon, rankId);
		}
	}
}
