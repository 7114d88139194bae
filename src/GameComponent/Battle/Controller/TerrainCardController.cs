/*
 * Creates, positions and removes terrain cards on both players' fields and routes touches on them.
 * Initialize gathers each side's field cells once. Create spawns a card, places it on the cell
 * with the same side and field index and records it in that side's list, which the lookup and
 * destroy methods then read. Selecting a terrain card with no field card on its cell raises
 * onShowToolGuideView, deselecting raises onHideToolGuideView, and after GameIsOver both are
 * ignored. Create and StartToDestroy return an AnimationResult that is marked done when the card's
 * animation finishes.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using Mana.Library.Animation;
using Mana.Model.Card;
using Mana.Model.Battle;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.UI;
using Mana.GameComponent.Battle.UI.Field;
using Mana.GameComponent.Battle.UI.Terrain;
using Mana.GameComponent.Battle.UI.Hand;


namespace Mana.GameComponent.Battle.Controller {
	public class TerrainCardController : GameBehaviour {
		[SerializeField]
		private GameObject _terrainCardPrefab;
		[SerializeField]
		private GameObject _selfTerrainCellContainer;
		[SerializeField]
		private GameObject _opponentTerrainCellContainer;
		[SerializeField]
		private Transform _terrainCardContainerTransform;
		[SerializeField]
		private Transform _terrainCardOverlayContainerTransform;

		private BattleInfo _battleInfo;
		private BattleUI _battleUI;

		/// <summary>
		/// The terrain card last selected by touch; kept so TurnEnd, GameIsOver and
		/// OnCardDetailClosed can forward to its touch handler.
		/// </summary>
		private TerrainCard _selectTerrainCard;
		private bool _isDisabledTouchInputByGameIsOver;

		private List<FieldCell> _selfFieldCellList = new List<FieldCell>();
		private List<FieldCell> _opponentFieldCellList = new List<FieldCell>();

		private List<TerrainCard> _selfTerrainCardList = new List<TerrainCard>();
		private List<TerrainCard> _opponentTerrainCardList = new List<TerrainCard>();

		public event Action<UserCard> onShowToolGuideView;
		public event Action onHideToolGuideView;

		public TerrainCardController() {}

		public void Initialize(BattleInfo battleInfo, BattleUI battleUI) {
			this._battleInfo = battleInfo;
			this._battleUI = battleUI;
			// Passing true also collects cells on inactive children, so hidden cells can still be
			// found by field index.
			this._selfFieldCellList.AddRange(this._selfTerrainCellContainer.GetComponentsInChildren<FieldCell>(true));
			this._opponentFieldCellList.AddRange(this._opponentTerrainCellContainer.GetComponentsInChildren<FieldCell>(true));
		}

		/// <summary>
		/// The card takes the cell's world position and the scale of the cell's parent, so it
		/// matches the cell layout of its side.
		/// </summary>
		private void _InitializeCard(TerrainCard terrainCard, CardInfo cardInfo, uint index, bool isSelfCard) {
			var fieldCell = this.GetFieldCellByUserAndFieldIndex(isSelfCard, index);
			terrainCard.Initialize(cardInfo, index, isSelfCard, this._terrainCardOverlayContainerTransform);
			terrainCard.CachedTransform.position = fieldCell.CachedTransform.position;
			terrainCard.CachedTransform.localScale = fieldCell.CachedTransform.parent.localScale;
			TerrainCardTouchHandler touchHandler = terrainCard.TouchHandler;
			touchHandler.onSelect += this._OnTerrainSelect;
			touchHandler.onDeselect += this._OnTerrainDeselect;
			var terrainList = isSelfCard ? this._selfTerrainCardList : this._opponentTerrainCardList;
			terrainList.Add(terrainCard);
		}

		public AnimationResult Create(CardInfo cardInfo, uint targetUserId, uint targetFieldIndex) {
			var terrainCard = CommonUITools.SpawnPrefab<TerrainCard>(this._terrainCardPrefab, this._terrainCardContainerTransform, true);
			this._InitializeCard(terrainCard, cardInfo, targetFieldIndex, this._battleInfo.IsSelfUser(targetUserId));

			var result = new AnimationResult();
			terrainCard.StartCreateAnimation(() => {
				result.Done();
			});

			return result;
		}

		/// <summary>
		/// With isAnime the card stays in its list until the destroy animation ends; without it,
		/// removal and Destroy happen at once, and the result is already done when returned.
		/// </summary>
		public AnimationResult StartToDestroy(TerrainCard terrainCard, bool isAnime) {
			var result = new AnimationResult();
			if(isAnime) {
				terrainCard.StartDestroyAnimation(() => {
					this._DestroyTerrainCard(terrainCard);
					result.Done();
				});
			} else {
				this._DestroyTerrainCard(terrainCard);
				result.Done();
			}
			return result;
		}

		private void _OnTerrainSelect(TerrainCard terrainCard) {
			if (_isDisabledTouchInputByGameIsOver){ return; }

			// A terrain card whose cell holds a field card shows no guide; the touch is dropped
			// without recording a selection.
			var fieldCard = this._battleUI.GetFieldCardController().GetFieldCardByUserAndFieldIndex(terrainCard.IsSelfCard, terrainCard.FieldIndex);
			if (fieldCard != null){ return; }

			// The selection is recorded before the user card lookup, so it stays set even when no
			// terrain user card is found and no guide is shown.
			_selectTerrainCard = terrainCard;

			var userCard = this._battleInfo.GetUser(terrainCard.IsSelfCard).GetTerrainUserCardByFieldIndex(terrainCard.FieldIndex);
			if (userCard == null) { return; }

			// Invoked without a null check, so a subscriber must be attached before the first
			// touch.
			this.onShowToolGuideView(userCard);
		}

		private void _OnTerrainDeselect() {
			if (_isDisabledTouchInputByGameIsOver){ return; }

			_selectTerrainCard = null;
			this.onHideToolGuideView();
		}

		public void TurnEnd() {
			if (_selectTerrainCard != null) {
				_selectTerrainCard.TouchHandler.OnTurnEnd();
			}
		}

		public void GameIsOver() {
			if (_selectTerrainCard != null) {
				_selectTerrainCard.TouchHandler.OnGameIsOver();
			}
			_isDisabledTouchInputByGameIsOver = true;
		}

		public void OnCardDetailClosed() {
			if (_selectTerrainCard != null) {
				_selectTerrainCard.TouchHandler.OnCardDetailClosed();
			}
		}

		/// <summary>
		/// Removes the card from whichever side list holds it, then destroys its game object.
		/// </summary>
		private void _DestroyTerrainCard(TerrainCard terrainCard) {
			if(_selfTerrainCardList.Contains(terrainCard)) {
				_selfTerrainCardList.Remove(terrainCard);
			}
			if(_opponentTerrainCardList.Contains(terrainCard)) {
				_opponentTerrainCardList.Remove(terrainCard);
			}

			Destroy(terrainCard.gameObject);
		}

		public FieldCell GetFieldCellByUserIdAndFieldIndex(uint userId, uint fieldIndex) {
			return this.GetFieldCellByUserAndFieldIndex(this._battleInfo.IsSelfUser(userId), fieldIndex);
		}

		public FieldCell GetFieldCellByUserAndFieldIndex(bool isSelfUser, uint fieldIndex) {
			var fieldCellList = this.GetFieldCellListByUser(isSelfUser);
			// First throws InvalidOperationException when no cell on that side has the index.
			var fieldCell = fieldCellList.First(fieldCell2 => fieldCell2.FieldIndex == fieldIndex);
			return fieldCell;
		}

		public List<FieldCell> GetFieldCellListByUser(bool isSelfUser) {
			return isSelfUser ? this._selfFieldCellList : this._opponentFieldCellList;
		}

		public TerrainCard GetTerrainCardByUserIdAndFieldIndex(uint userId, uint fieldIndex) {
			return this.GetTerrainCardByUserAndFieldIndex(this._battleInfo.IsSelfUser(userId), fieldIndex);
		}

		public TerrainCard GetTerrainCardByUserAndFieldIndex(bool isSelfUser, uint fieldIndex) {
			var terrainCardList = this.GetTerrainCardListByUser(isSelfUser);
			// Returns null when no terrain card sits on that index.
			var fieldCard = terrainCardList.FirstOrDefault(fieldCard2 => fieldCard2.FieldIndex == fieldIndex);
			return fieldCard;
		}

		public List<TerrainCard> GetTerrainCardListByUser(bool isSelfUser) {
			if (isSelfUser) {
				return this._selfTerrainCardList;
			}
			return this._opponentTerrainCardList;
		}

		/// <summary>
		/// Only terrain cards are handled. Each is found by the user id of its current side and its
		/// field index, and a position with no terrain card makes the call on null throw.
		/// </summary>
		public void EnterChoiceModeNonAppealView(List<UserCard> userCardList) {
			userCardList.Where(userCard => userCard.IsTerrain()).ToList().ForEach(userCard => {
				var terrainCard = this.GetTerrainCardByUserIdAndFieldIndex(userCard.CurrentSide.UserId, userCard.FieldIndex);
				terrainCard.OnEnterChoiceModeNonAppealView();
			});
		}

		/// <summary>
		/// Undoes EnterChoiceModeNonAppealView with the same lookup, so it also needs a terrain
		/// card at every listed position.
		/// </summary>
		public void ExitChoiceModeNonAppealView(List<UserCard> userCardList) {
			userCardList.Where(userCard => userCard.IsTerrain()).ToList().ForEach(userCard => {
				var terrainCard = this.GetTerrainCardByUserIdAndFieldIndex(userCard.CurrentSide.UserId, userCard.FieldIndex);
				terrainCard.OnExitChoiceModeNonAppealView();
			});
		}
	}
}
