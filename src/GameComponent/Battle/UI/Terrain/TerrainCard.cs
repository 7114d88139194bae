/*
 * Represents a terrain card on a battle field cell, which also acts as a cell target candidate
 * while a target is being chosen. Initialize runs only once: it loads the card's terrain texture,
 * spawns a sprite overlay that plays its generate animation, and stores where break effects go.
 * StartCreateAnimation drives the card's own animator directly, while StartDestroyAnimation drives
 * it through a separately spawned break effect. The show and hide candidate calls reuse the sprite
 * overlay as the placement marker.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Battle.UI;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Common.UI.UGUICustom;
using Mana.Library;
using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Resource;

namespace Mana.GameComponent.Battle.UI.Terrain
{
	[RequireComponent(typeof(TerrainCardTouchHandler))]
	public class TerrainCard : GameBehaviour, ITargetCandidate
	{
        private enum AnimationTrigger
        {
            TerrainStart,

            TerrainEnd,

            TerrainGenerate
        }

        [SerializeField]
        private RawImage _cardImage;

        [SerializeField]
        private GameObject _terrainCardSpritePrefab;

        [SerializeField]
        private GameObject _terrainBreakEffectPrefab;

        private Transform _breakEffectTransform;

        private AnimatorHandler _terrainCardAnimatorHandler;

        private TerrainCardSprite _terrainCardSprite;

		private CardInfo _cardInfo;
		private uint _fieldIndex;
		private bool _isSelfCard;

		/// <summary>
		/// This is an explicit implementation, so it answers only through ITargetCandidate and does
		/// not hide object.GetType on the class itself.
		/// </summary>
		TargetCandidateType ITargetCandidate.GetType()
		{
			return TargetCandidateType.Cell;
		}

		public uint FieldIndex { get { return _fieldIndex; } }
        public bool IsSelfCard { get { return _isSelfCard; } }

        [SerializeField]
        private CanvasGroup _canvasGroup;

		//CanvasGroupのアルファ値を調整
		[SerializeField]
		private float _choiceModeNonAppealAlphaRate = 0.3f;


		private TerrainCardTouchHandler _touchHandler;
		public TerrainCardTouchHandler TouchHandler {
			get {
				// Looked up lazily on first access; RequireComponent keeps the component on the
				// same object.
				if(_touchHandler == null) {
					_touchHandler = GetComponent<TerrainCardTouchHandler>();
				}

				return _touchHandler;
			}
		}

        private bool _isInitialized = false;

        public void Initialize(CardInfo cardInfo, uint fieldIndex, bool isSelfCard,
            Transform breakEffectTransform)
        {
            // Repeat calls return here without changing anything, so the first card info, index
            // and side are kept.
            if (_isInitialized) { return; }

			_cardInfo = cardInfo;
			_fieldIndex = fieldIndex;
			_isSelfCard = isSelfCard;

            _terrainCardAnimatorHandler = GetComponent<AnimatorHandler>();

			_cardImage.texture = ResourceManager.Instance.LoadTexture<Texture>(ResourceManager.TextureType.Terrain, _cardInfo.ImageId);

			_terrainCardSprite = CommonUITools.SpawnPrefab<TerrainCardSprite>(_terrainCardSpritePrefab, CachedTransform);
            _terrainCardSprite.Initialize(_cardInfo.ImageId);

			// The overlay plays its generate animation as soon as it is spawned.
			_terrainCardSprite.Play(AnimationTrigger.TerrainGenerate.ToString());

            _breakEffectTransform = breakEffectTransform;

            _isInitialized = true;
        }

        public void StartCreateAnimation(Action completeCallback)
        {
            // When the card's start animation completes, the overlay is hidden before the caller
            // is told.
            _terrainCardAnimatorHandler.Play(AnimationTrigger.TerrainStart.ToString(), () =>
            {
                _terrainCardSprite.CachedGameObject.SetActive(false);
                completeCallback();
            });
        }

        public void StartDestroyAnimation(Action completeCallback)
        {
			GameObject breakEffectGameObject = CommonUITools.SpawnPrefab(_terrainBreakEffectPrefab, _breakEffectTransform);
            // The effect is parented elsewhere but placed at the card's world position, so it sits
            // over the card.
            breakEffectGameObject.transform.position = CachedTransform.position;
            breakEffectGameObject.SetActive(true);

            var breakEffect = breakEffectGameObject.GetComponent<TerrainBreakEffect>();
            breakEffect.Initialize(_cardInfo.ImageId);

            // The card's end animation starts at the effect's destroy cue, partway through the
            // effect. The effect object is destroyed only when the whole effect finishes, and then
            // completeCallback runs.
            breakEffect.Play(() =>
            {
				_terrainCardAnimatorHandler.Play(AnimationTrigger.TerrainEnd.ToString());
			}, () =>
            {
                Destroy(breakEffectGameObject);
                completeCallback();
            });
        }

		//カードが配置可能な目印になる
		public void ShowTargetCandidate() {
			_terrainCardSprite.CachedGameObject.SetActive(true);
			_terrainCardSprite.Play(AnimationTrigger.TerrainStart.ToString());
		}

		//目印をなくす
		public void HideTargetCandidate() {
			// The overlay is hidden only after its end animation completes.
			_terrainCardSprite.Play(AnimationTrigger.TerrainEnd.ToString(), () => {
				_terrainCardSprite.CachedGameObject.SetActive(false);
			});
		}

		public void FocusTargetCandidate() {

		}

		public void UnfocusTargetCandidate() {

		}

		public void StartAppealCandidate() {

		}

		public void StopAppealCandidate() {

		}

		public uint GetIndex() {
			return FieldIndex;
		}

		public TargetCandidateSide GetSide() {
			// Maps the owner flag to the candidate side.
			return IsSelfCard ? TargetCandidateSide.Self : TargetCandidateSide.Opponent;
		}

		public void OnEnterChoiceModeNonAppealView() {
			// Dims the whole card through the canvas group; exiting restores full opacity.
			_canvasGroup.alpha = _choiceModeNonAppealAlphaRate;
		}

		public void OnExitChoiceModeNonAppealView() {
			_canvasGroup.alpha = 1.0f;
		}
    }
}
