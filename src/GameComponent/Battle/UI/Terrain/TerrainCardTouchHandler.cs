/*
 * Turns pointer input on a terrain card into selection events through a small state machine. Unity
 * pointer callbacks, plus the long press, turn end, game over and detail-closed hooks called from
 * outside, are forwarded to the current state, which decides whether to move to another state.
 * Entering the long-tapped or gaze state registers a back-key handler and raises onSelect with the
 * card; entering Default or GameOver raises onDeselect. The long-press and drag flags are reset on
 * each pointer down, and they keep the click that ends a long press or drag from also toggling the
 * gaze state.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

using Mana.Framework.GameComponent;
using Mana.GameComponent.Battle;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Event;
using Mana.GameComponent.Common.UI.BackKey;

namespace Mana.GameComponent.Battle.UI.Terrain
{
	//列状のカードを操作するためのクラス
	[RequireComponent(typeof(TerrainCard))]
	public class TerrainCardTouchHandler : GameBehaviour,
		IPointerUpHandler,
		IPointerDownHandler,
		IPointerClickHandler,
		IDragHandler,
		IPointerEnterHandler,
		IPointerExitHandler
	{
		//イベント
		public event Action<TerrainCard> onSelect;
		/// <summary>
		/// Raised by the Default and GameOver states on entry.
		/// </summary>
		public event Action onDeselect;

		//状態
		private enum _State {
			Default = 1,
			GameOver,
			LongTapped,
			Gaze
		}

		private TerrainCard _terrainCard;

		//長押ししたか
		private bool _longPressed = false;
		//ドラッグしたか
		private bool _dragged = false;

		//状態ハンドラ
		private TouchHandlerStateMachine<_State> _stateMachine;

		//状態ハンドラ初期化
		private void Awake() {
			// All four states are built once here and share this handler, and the machine starts
			// in Default.
			IDictionary<_State, TouchHandlerStateBase> stateHandlerMap = new Dictionary<_State, TouchHandlerStateBase>();
			stateHandlerMap[_State.Default] = new Default(this);
			stateHandlerMap[_State.GameOver] = new GameOver(this);
			stateHandlerMap[_State.LongTapped] = new LongTapped(this);
			stateHandlerMap[_State.Gaze] = new Gaze(this);

			_stateMachine = new TouchHandlerStateMachine<_State>(stateHandlerMap, _State.Default);

			_terrainCard = GetComponent<TerrainCard>();
		}
		
		
		#region UnityEvent
		/// <summary>
		/// 長押し中に呼ばれる
		/// </summary>
		/// <param name="longPress">Long press.</param>
		public void OnLongPress(LongPress longPress) {
			// While the component is disabled, long presses neither set the flag nor reach the
			// states.
			if(!enabled) { return; }

			_longPressed = true;

			_stateMachine.OnLongPress(longPress);
		}

		/// <summary>
		/// ドラッグ中に呼ばれる
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnDrag(PointerEventData eventData) {
			// A drag counts only on the player's own turn, before the main phase ends, and only on
			// the player's own card; otherwise the drag flag stays unset and a later click is
			// still handled.
			if(!SceneSingleton<BattleGameInfo>.Instance.IsSelfTurn()) {
				return;
			}

			if(SceneSingleton<BattleGameInfo>.Instance.AttackingSide.IsBattleStateMainEnd) {
				return;
			}

			if(!_terrainCard.IsSelfCard) { return; }

			_dragged = true;

			_stateMachine.OnDrag(eventData);
		}

		/// <summary>
		/// タップしたときに呼ばれる
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerClick(PointerEventData eventData) {
			// A click that follows a long press or a counted drag since the last pointer down is
			// ignored.
			if(_longPressed) { return; }

			if(_dragged) { return; }

			_stateMachine.OnPointerClick(eventData);
		}

		/// <summary>
		/// Raises the pointer down event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerDown(PointerEventData eventData) {
			// Each press starts with both flags cleared.
			_longPressed = false;
			_dragged = false;

			_stateMachine.OnPointerDown(eventData);
		}

		/// <summary>
		/// Raises the pointer up event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerUp(PointerEventData eventData) {
			_stateMachine.OnPointerUp(eventData);
		}

		/// <summary>
		/// Raises the pointer enter event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerEnter(PointerEventData eventData) {
			_stateMachine.OnPointerEnter(eventData);
		}

		/// <summary>
		/// Raises the pointer exit event.
		/// </summary>
		/// <param name="eventData">Event data.</param>
		public void OnPointerExit(PointerEventData eventData) {
			_stateMachine.OnPointerExit(eventData);
		}
		
		#endregion
		
		#region Others
		/// <summary>
		/// 状態遷移
		/// </summary>
		public void OnTurnEnd() {
			_stateMachine.OnTurnEnd();
		}

		public void OnGameIsOver() {
			_stateMachine.OnGameOver();
		}

		public void OnCardDetailClosed() {
			_stateMachine.OnCardDetailClosed();
		}
		
		#endregion
		
		#region  Callback
		private void OnApplicationPause(bool pause) {
			_stateMachine.OnApplicationPause(pause);
		}

		#endregion

		/// <summary>
		/// Shared base for the states: it holds the owner and exposes the card and the machine. It
		/// sends back key, turn end and detail close to Default, and game over to GameOver, each
		/// time first releasing this state's back-key registration.
		/// </summary>
		private class TerrainCardState : TouchHandlerStateBase {

			protected TerrainCardTouchHandler _terrainCardTouchHandler;

			//戻るボタン処理用のシーケンス
			protected uint _backKeySeq = 0;

			public TerrainCardState(TerrainCardTouchHandler terrainCardTouchHandler) : base() {
				_terrainCardTouchHandler = terrainCardTouchHandler;
			}

			//TerrainCardのアクセサ
			protected TerrainCard _TerrainCard {
				get {
					return _terrainCardTouchHandler._terrainCard;
				}
			}

			//Handlerのアクセサ
			protected TouchHandlerStateMachine<_State> _StateMachine {
				get {
					return _terrainCardTouchHandler._stateMachine;
				}
			}

			public override void OnBackKey() {
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnTurnEnd() {
				//TryのみでReleaseが抜けパターンがいくつかあったため、ここに集約
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnGameOver() {
				//TryのみでReleaseが抜けパターンがいくつかあったため、ここに集約
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

				_StateMachine.GoToNextState(_State.GameOver);
			}

			public override void OnCardDetailClosed() {
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

				_StateMachine.GoToNextState(_State.Default);
			}
		}

		//デフォ状態
		private class Default : TerrainCardState {
			public Default(TerrainCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler) {
			}
			
			/// <summary>
			/// From Default, a long press goes to LongTapped and a tap goes to Gaze.
			/// </summary>
			public override void OnLongPress(LongPress longPress) {
				_StateMachine.GoToNextState(_State.LongTapped);
			}

			public override void OnPointerClick(PointerEventData eventData) {
				_StateMachine.GoToNextState(_State.Gaze);
			}

			public override void OnEnter() {
				_terrainCardTouchHandler.onDeselect();
			}
		}

		//ゲーム終了状態
		private class GameOver : TerrainCardState {
			public GameOver(TerrainCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler) {
			}

			/// <summary>
			/// GameOver handles no pointer input, so the card stays deselected until a turn end,
			/// back key or detail close moves it to Default.
			/// </summary>
			public override void OnEnter() {
				_terrainCardTouchHandler.onDeselect();
			}
		}

		//長押し状態
		private class LongTapped : TerrainCardState {

			public LongTapped(TerrainCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler) {
			}
			
			/// <summary>
			/// Releasing the pointer after a long press returns to Default, which raises
			/// onDeselect.
			/// </summary>
			public override void OnPointerUp(PointerEventData eventData) {
				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnEnter() {
				// Each entry stores a new sequence number, so OnExit and the shared handlers
				// release the most recent registration.
				_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey);

				_terrainCardTouchHandler.onSelect(_TerrainCard);
			}

			public override void OnExit() {
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			}
		}

		//カードを見つめている状態
		private class Gaze : TerrainCardState {

			public Gaze(TerrainCardTouchHandler terrainCardTouchHandler) : base(terrainCardTouchHandler) {
			}

			public override void OnLongPress(LongPress longPress) {
				_StateMachine.GoToNextState(_State.LongTapped);
			}

			/// <summary>
			/// A second tap on a gazed card returns to Default; a long press switches to
			/// LongTapped, which raises onSelect again.
			/// </summary>
			public override void OnPointerClick(PointerEventData eventData) {
				_StateMachine.GoToNextState(_State.Default);
			}

			public override void OnEnter() {
				_backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey);

				_terrainCardTouchHandler.onSelect(_TerrainCard);
			}

			public override void OnExit() {
				GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
			}
		}
	}
}
