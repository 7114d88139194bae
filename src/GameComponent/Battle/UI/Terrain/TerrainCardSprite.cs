/*
 * Overlay sprite for a terrain card that shows the terrain texture on a mesh and plays named
 * animations on request. Initialize must come before Play, which uses the animator handler it
 * fetches.
 */
using System;

using UnityEngine;

using Mana.Library.Animation;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.Terrain
{
    public class TerrainCardSprite : GameBehaviour
    {
        [SerializeField]
        private MeshRenderer _cardSprite;

        private AnimatorHandler _terrainCardAnimatorHandler;

        public void Initialize(uint cardImageId)
        {
            _cardSprite.material.mainTexture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Terrain, cardImageId);
            _terrainCardAnimatorHandler = GetComponent<AnimatorHandler>();
        }

        public void Play(string animation, Action onCompleted = null)
        {
            // onCompleted is passed straight through, so a null value reaches the handler as null.
            _terrainCardAnimatorHandler.Play(animation, onCompleted);
        }
    }
}
