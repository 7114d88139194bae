/*
 * Plays a terrain card's break animation with the card's texture, passing a mid-animation destroy
 * cue and the end of the animation back to the caller. Initialize must run before Play, since it
 * fetches the animator handler that Play uses.
 */
using System;
using UnityEngine;

using Mana.Library.Animation;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.Terrain
{
    public class TerrainBreakEffect : GameBehaviour
    {
        private enum AnimationTrigger {
            TerrainBreakStart,

			TerrainDestroy
		}

		[SerializeField]
		private MeshRenderer _cardSprite;

		private AnimatorHandler _terrainCardAnimatorHandler;

		public void Initialize(uint cardImageId)
		{
			_terrainCardAnimatorHandler = GetComponent<AnimatorHandler>();
			_cardSprite.material.mainTexture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Terrain, cardImageId);
		}

        public void Play(Action updateCallback, Action completeCallback)
        {
            // The string handler runs for each animation event, and only the TerrainDestroy name
            // calls updateCallback; both callbacks are invoked directly, so both must be non-null.
            _terrainCardAnimatorHandler.Play(AnimationTrigger.TerrainBreakStart.ToString(), (param) =>
            {
                if (param == AnimationTrigger.TerrainDestroy.ToString())
                {
                    updateCallback();
                }
            }, () =>
            {
                completeCallback();
            });
        }
    }
}
