/*
 * A per-card touch state machine. Unity pointer callbacks and game hooks such as turn end, game
 * over, card change and detail close are all forwarded to _currentState, one of six state objects
 * created once in Awake and looked up by the _State value cast to byte. GoToNextState runs the old
 * state's _OnExit, switches the current state, clears IsPointerClickOK and then runs the new
 * state's _OnEnter. Those entries and exits raise the public events (select, deselect, ready to
 * attack, not ready, attack, long press) that outside code reacts to. The Tapped, LongTapped,
 * ReadyToAttack and Gaze states register a back-key callback on entry and remove it on exit.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.GameComponent;
using Mana.GameComponent.Common;
using Mana.GameComponent.Common.Event;
using Mana.GameComponent.Common.UI.BackKey;
using Mana.Model.Battle;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mana.GameComponent.Battle.UI.Field
{
    /// <summary>
    /// Awake takes its FieldCard with GetComponent, and this attribute makes Unity add a FieldCard
    /// to the GameObject along with this handler.
    /// </summary>
    [RequireComponent(typeof(FieldCard))]
    public class FieldCardTouchHandler : GameBehaviour, IPointerUpHandler, IPointerDownHandler, IPointerClickHandler, IDragHandler,
                                         IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// The state classes invoke these events directly, so each one needs a subscriber before
        /// the state that raises it can be reached.
        /// </summary>
        public event Action<FieldCard> onAttack;
        public event Action<FieldCard> onReadyToAttack;
        public event Action<FieldCard> onNotReadyToAttack;
        public event Action<FieldCard> onDeselect;
        public event Action<FieldCard> onSelect;
        public event Action<FieldCard> onLongPress;

        /// <summary>
        /// The FieldCard on the same GameObject. States reach it through _FieldCard.
        /// </summary>
        private FieldCard _attackerFieldCard;
        /// <summary>
        /// Written by the base OnPointerEnter and OnPointerExit. Tapped and ReadyToAttack read it
        /// to tell whether the drag is still over this card.
        /// </summary>
        private bool _isPointerInside;
        private bool _isDisabledTouchInputByGameIsOver;

        /// <summary>
        /// _longPressed and _dragged are cleared on each pointer down and set by an accepted long
        /// press or drag. Either one suppresses the click that follows.
        /// </summary>
        private bool _longPressed;
        private bool _dragged;

        //クリックにしか反応しなくなくなるタイミングをゲームロジック側で制御する為に、グローバルなフラグを保持しておく必要がある。
        public bool IsPointerClickOK { get; set; }

        /// <summary>状態</summary>
        private enum _State : byte
        {
            /// <summary>
            /// Default is 1 and the following members count up to 6. The values are used as byte
            /// keys into _stateMap.
            /// </summary>
            Default = 0x01, //未操作

            GameOver, //ゲーム終了（タッチ入力を無効にする）

            Tapped, //Down,Drag,(ReadyToAttack)	(Move) ドラッグされている状態
            LongTapped, //LongPress,Down	(View) 長押しされている状態で Up を待つ
            ReadyToAttack, //Tap,Enter,(Down,Drag)	(Attacker) カードタップ後、攻撃対象集合体内でのドラッグ時の状態
            Gaze, //Long	(Gaze) 長押しされて、カード詳細を出してる状態
        };

        /// <summary>
        /// Holds one instance per state for the life of the component, so state fields such as
        /// _backKeySeq and _isErrorMessageShown carry over between visits.
        /// </summary>
        private IDictionary<byte, _StateBase> _stateMap = new Dictionary<byte, _StateBase>();
        private _StateBase _currentState;

        //------------------------------------------------------------
        // Unityコールバック

        void Awake()
        {
            _stateMap[(byte)_State.Default] = new _Default(this);
            _stateMap[(byte)_State.GameOver] = new _GameOver(this);
            _stateMap[(byte)_State.Tapped] = new _Tapped(this);
            _stateMap[(byte)_State.LongTapped] = new LongTapped(this);
            _stateMap[(byte)_State.ReadyToAttack] = new ReadyToAttack(this);
            _stateMap[(byte)_State.Gaze] = new Gaze(this);
            // Default is set directly without calling _OnEnter, so onDeselect is not raised at
            // startup.
            _currentState = _stateMap[(byte)_State.Default];

            _attackerFieldCard = GetComponent<FieldCard>();
        }

        //------------------------------------------------------------
        // IPointerHandlerインターフェイス

        // 押されている
        public void OnLongPress(LongPress longPress)
        {
            // A disabled component ignores long presses. _longPressed then stays false, so the
            // click after the release is not suppressed by it.
            if (enabled == false)
            {
                return;
            }

            _longPressed = true;

            _currentState.OnLongPress(longPress);
        }

        // 押された
        public void OnPointerDown(PointerEventData eventData)
        {
            // Each new press resets the gesture flags and opens the click window. Any state
            // transition during the press closes it again.
            _longPressed = false;
            _dragged = false;
            IsPointerClickOK = true;

            _currentState.OnPointerDown(eventData);
        }

        // 離された
        public void OnPointerUp(PointerEventData eventData)
        {
            _currentState.OnPointerUp(eventData);
        }

        // 離された
        // カーソルを動かしたりすると呼ばれないflagmentがある。
        // 呼ばれない場合は、グローバルに持っている IsPointerClickOK　が false に設定されていること
        public void OnPointerClick(PointerEventData eventData)
        {
            // A click reaches the state only if no transition happened since the press and there
            // was no accepted long press or drag. For example, a press followed by a drag goes
            // from Default to Tapped, which clears IsPointerClickOK. The window is closed
            // afterwards in every case, so a second click event without a new press is dropped.
            if (IsPointerClickOK)
            {
                if (_longPressed)
                {
                    //ロングプレス反応したので、onClickは不要
                    return;
                }

                if (_dragged)
                {
                    //ドラッグしたので、onClickは不要
                    return;
                }

                _currentState.OnPointerClick(eventData);
            }

            IsPointerClickOK = false;
        }

        // ドラッグ
        public void OnDrag(PointerEventData eventData)
        {
            // A drag is ignored unless it is our turn, the attacking side's main phase has not
            // ended, and the card is ours or is moving across users. An ignored drag leaves
            // _dragged false, so a later click can still open details.
            if (!SceneSingleton<BattleGameInfo>.Instance.IsSelfTurn())
            {
                return;
            }

            if (SceneSingleton<BattleGameInfo>.Instance.AttackingSide.IsBattleStateMainEnd)
            {
                return;
            }

            if (!_attackerFieldCard.GetUserCard().IsSelfCard && !_attackerFieldCard.IsMovingAcrossUsers())
            {
                return;
            }

            _dragged = true;

            _currentState.OnDrag(eventData);
        }

        // 入った
        public void OnPointerEnter(PointerEventData eventData)
        {
            _currentState.OnPointerEnter(eventData);
        }

        // 出た
        public void OnPointerExit(PointerEventData eventData)
        {
            _currentState.OnPointerExit(eventData);
        }

        public void OnTurnEnd()
        {
            _currentState.OnTurnEnd();
        }

        public void OnGameIsOver()
        {
            _currentState.OnGameOver();
        }

        public void OnFieldCardChanged()
        {
            _currentState.OnFieldCardChanged();
        }

        public void OnCardDetailClosed()
        {
            _currentState.OnCardDetailClosed();
        }

        /// <summary>
        /// Forwarded to the state. Only Tapped and ReadyToAttack act on it.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            _currentState.OnApplicationPause(pause);
        }

        //------------------------------------------------------------
        // Stateクラス

        private abstract class _StateBase
        {
            public _StateBase(FieldCardTouchHandler fieldCardTouchHandler)
            {
                _fieldCardTouchHandler = fieldCardTouchHandler;
            }

            protected FieldCardTouchHandler _fieldCardTouchHandler;
            protected FieldCard _FieldCard { get { return _fieldCardTouchHandler._attackerFieldCard; } }

            /// <summary>ステートID</summary>
            protected _State _state;
            /// <summary>
            /// The id returned by PushBackKey when a state is entered. The same state uses it on
            /// exit to remove that registration.
            /// </summary>
            protected uint _backKeySeq;

            /// <summary>
            /// ステートを遷移する
            /// </summary>
            public void GoToNextState(_State nextState)
            {
                // Moving to the current state does nothing, so _OnExit and _OnEnter, and the
                // events they raise, do not fire twice.
                if (_state == nextState)
                {
                    // 同じステート間の遷移
                    return;
                }

                // 終了処理
                _OnExit();

                _StateBase nextSstate = _fieldCardTouchHandler._stateMap[(byte)nextState];
                _fieldCardTouchHandler._currentState = nextSstate;
                // Cleared before the new state's _OnEnter runs, so a click that arrives after a
                // transition within the same press is not delivered.
                _fieldCardTouchHandler.IsPointerClickOK = false;

                // 開始処理
                nextSstate._OnEnter();
            }

            // 押されたまま一定の時間が過ぎた
            public virtual void OnLongPress(LongPress longPress)
            {
            }

            public virtual void OnDrag(PointerEventData eventData)
            {
            }

            public virtual void OnPointerClick(PointerEventData eventData)
            {
            }

            public virtual void OnPointerDown(PointerEventData eventData)
            {
            }

            public virtual void OnPointerUp(PointerEventData eventData)
            {
            }

            /// <summary>
            /// No state overrides these two methods, so the inside/outside flag is kept up to date
            /// in every state.
            /// </summary>
            public virtual void OnPointerEnter(PointerEventData eventData)
            {
                _fieldCardTouchHandler._isPointerInside = true;
            }

            public virtual void OnPointerExit(PointerEventData eventData)
            {
                _fieldCardTouchHandler._isPointerInside = false;
            }

            /// <summary>
            /// Runs as the back-key callback registered by a state. It removes that registration
            /// and returns to Default.
            /// </summary>
            public virtual void OnBackKey()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

                GoToNextState(_State.Default);
            }

            /// <summary>
            /// A turn end from any state goes to Default, and does nothing when already in Default.
            /// _GameOver does not override this method, so a turn end also moves out of GameOver.
            /// </summary>
            public virtual void OnTurnEnd()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

                GoToNextState(_State.Default);
            }

            /// <summary>
            /// _GameOver overrides no handlers, so once there, pointer gestures cause no
            /// transitions. Only the pointer-inside flag is still updated.
            /// </summary>
            public virtual void OnGameOver()
            {
                GoToNextState(_State.GameOver);
            }

            public virtual void OnFieldCardChanged()
            {
            }

            public virtual void OnCardDetailClosed()
            {
            }

            public virtual void OnApplicationPause(bool pause)
            {
            }

            /// <summary>開始</summary>
            protected virtual void _OnEnter()
            {
            }

            /// <summary>終了</summary>
            protected virtual void _OnExit()
            {
            }
        }

        /// <summary>
        /// 未操作
        /// </summary>
        private class _Default : _StateBase
        {
            public _Default(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.Default;
            }

            /// <summary>
            /// onSelect is raised on every press in Default, before it is known whether the gesture
            /// becomes a click, a drag or a long press.
            /// </summary>
            public override void OnPointerDown(PointerEventData eventData)
            {
                _fieldCardTouchHandler.onSelect(_FieldCard);
            }

            /// <summary>
            /// A plain click opens the card detail by moving to Gaze.
            /// </summary>
            public override void OnPointerClick(PointerEventData eventData)
            {
                GoToNextState(_State.Gaze);
            }

            /// <summary>ドラッグイベント</summary>
            public override void OnDrag(PointerEventData eventData)
            {
                GoToNextState(_State.Tapped);
            }

            /// <summary>押されたまま一定の時間が過ぎた</summary>
            public override void OnLongPress(LongPress longPress)
            {
                GoToNextState(_State.LongTapped);
            }

            /// <summary>
            /// onDeselect is raised each time another state returns here.
            /// </summary>
            protected override void _OnEnter()
            {
                _fieldCardTouchHandler.onDeselect(_FieldCard);
            }
        }

        /// <summary>
        /// ゲーム終了
        /// </summary>
        private class _GameOver : _StateBase
        {
            public _GameOver(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.GameOver;
            }
        }

        /// <summary>
        /// ドラッグ中
        /// </summary>
        private class _Tapped : _StateBase
        {
            /// <summary>
            /// Limits the refusal alert to once per stay in Tapped. _OnExit resets it.
            /// </summary>
            private bool _isErrorMessageShown;

            public _Tapped(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.Tapped;
            }

            /// <summary>
            /// While the pointer is still over the card nothing happens. Once it leaves, the card
            /// either becomes ReadyToAttack or shows one alert. It becomes ReadyToAttack only if it
            /// can attack, sits at the index its user card reports, is not moving across users, and
            /// is controlled by our user. Otherwise the alert gives the first reason that applies,
            /// in the order below. For example, a card that has already attacked and is frozen
            /// shows the already-attacked message.
            /// </summary>
            public override void OnDrag(PointerEventData eventData)
            {
                if (_isErrorMessageShown)
                {
                    return;
                }

                if (_fieldCardTouchHandler._isPointerInside)
                {
                    return;
                }

                var message = string.Empty;

                var unitCard = _FieldCard.GetUserCard();
                if (unitCard.CanAttack() &&
                    _FieldCard.FieldIndex == _FieldCard.GetUserCard().FieldIndex &&
                    !_FieldCard.IsMovingAcrossUsers() &&
                    _FieldCard.ControllerUserId == SceneSingleton<BattleGameInfo>.Instance.GetSelfUser().UserId)
                {
                    GoToNextState(_State.ReadyToAttack);
                }
                else
                {
                    if (!_FieldCard.GetUserCard().HasRemainAttackCount())
                    {
                        message = "BATTLE_SCENE_ALREADY_ATTACKED";
                    }
                    else if (_FieldCard.GetUserCard().IsSummoningSickness)
                    {
                        message = "BATTLE_SCENE_CANT_ATTACK_BY_SUMMONING_SICKNESS";
                    }
                    else if (_FieldCard.GetUserCard().HasFrozen())
                    {
                        message = "BATTLE_SCENE_CANT_ATTACK_BY_FROZEN";
                    }
                    else if (_FieldCard.GetUserCard().HasUnattackable())
                    {
                        message = "BATTLE_SCENE_CANT_ATTACK_BY_UNATTACKABLE";
                    }
                    else if (_FieldCard.GetUserCard().IsDead())
                    {
                        message = "BATTLE_SCENE_CANT_ATTACK_BY_REMOVED";
                    }
                    else if (_FieldCard.FieldIndex != _FieldCard.GetUserCard().FieldIndex || _FieldCard.IsMovingAcrossUsers())
                    {
                        //自軍スペースにカード1とカード2とあって、カード1を攻撃して、
                        //そしてカードがドロップしきる前に更にカード2が攻撃が出来ないように制御する。
                        //ドロップでカード位置が入れ替わっているので、移動させるとプレビューのカード位置表示と実際のカードのカード位置表示とが異なることを防止する
                        message = "BATTLE_SCENE_CANT_ATTACK_BY_MOVED";
                    }
                    else
                    {
                        // Reached when none of the checked reasons explains the refusal.
                        MANA_ASSERT.Fail(Model.Config.ErrorCode.NOT_IMPLEMENTED, "攻撃できない理由が定義されていません");
                    }

                    SceneSingleton<Controller.BattleSceneController>.Instance.ShowAlert(message);

                    _isErrorMessageShown = true;
                }
            }

            public override void OnPointerUp(PointerEventData eventData)
            {
                GoToNextState(_State.Default);
            }

            /// <summary>
            /// Pausing in the middle of a drag returns to Default. _OnExit releases the back-key
            /// registration as part of that move.
            /// </summary>
            public override void OnApplicationPause(bool pause)
            {
                if (pause)
                {
                    GoToNextState(_State.Default);
                    GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
                }
            }

            /// <summary>
            /// While dragging, the back key cancels the drag and returns to Default.
            /// </summary>
            protected override void _OnEnter()
            {
                _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey, true);
            }

            protected override void _OnExit()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
                _isErrorMessageShown = false;
            }

            /// <summary>
            /// If the card shown in this slot changes, the drag stops and the state returns to
            /// Default.
            /// </summary>
            public override void OnFieldCardChanged()
            {
                GoToNextState(_State.Default);
            }
        }

        /// <summary>
        /// 長押し済み
        /// </summary>
        private class LongTapped : _StateBase
        {
            public LongTapped(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.LongTapped;
            }

            public override void OnPointerUp(PointerEventData eventData)
            {
                GoToNextState(_State.Default);
            }

            /// <summary>
            /// This raises the same onLongPress event as Gaze, so listeners see a long press and a
            /// click-to-detail as the same request. Releasing the pointer goes back to Default.
            /// </summary>
            protected override void _OnEnter()
            {
                _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey, true);

                _fieldCardTouchHandler.onLongPress(_FieldCard);
            }

            protected override void _OnExit()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            }
        }

        /// <summary>
        /// カード攻撃準備中
        /// </summary>
        private class ReadyToAttack : _StateBase
        {
            public ReadyToAttack(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.ReadyToAttack;
            }

            /// <summary>
            /// Dragging back onto the card cancels the aim. It raises onNotReadyToAttack and moves
            /// to Tapped, where leaving the card again re-checks whether it may attack. _OnExit
            /// then sees the pointer inside, so the event is not raised a second time.
            /// </summary>
            public override void OnDrag(PointerEventData eventData)
            {
                if (_fieldCardTouchHandler._isPointerInside)
                {
                    _fieldCardTouchHandler.onNotReadyToAttack(_FieldCard);
                    GoToNextState(_State.Tapped);
                }
            }

            /// <summary>
            /// Releasing while aiming always raises onAttack. If the release happens outside the
            /// card, _OnExit then raises onNotReadyToAttack as well.
            /// </summary>
            public override void OnPointerUp(PointerEventData eventData)
            {
                _fieldCardTouchHandler.onAttack(_FieldCard);
                GoToNextState(_State.Default);
            }

            public override void OnApplicationPause(bool pause)
            {
                if (pause)
                {
                    GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
                    GoToNextState(_State.Default);
                }
            }

            protected override void _OnEnter()
            {
                _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey, true);

                _fieldCardTouchHandler.onReadyToAttack(_FieldCard);
            }

            protected override void _OnExit()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);

                if (!_fieldCardTouchHandler._isPointerInside)
                {
                    _fieldCardTouchHandler.onNotReadyToAttack(_FieldCard);
                }
            }

            public override void OnFieldCardChanged()
            {
                GoToNextState(_State.Default);
            }
        }

        /// <summary>
        /// カード詳細表示
        /// </summary>
        private class Gaze : _StateBase
        {
            /// <summary>
            /// Entered by a click in Default. Unity sends pointer up before the click, so the tap
            /// that opened Gaze has already been released, and the next release, a closed detail,
            /// the back key or a turn end returns to Default.
            /// </summary>
            public Gaze(FieldCardTouchHandler fieldCardTouchHandler) : base(fieldCardTouchHandler)
            {
                _state = _State.Gaze;
            }

            public override void OnCardDetailClosed()
            {
                GoToNextState(_State.Default);
            }

            protected override void _OnEnter()
            {
                _backKeySeq = GameSingleton<BackKeyManager>.Instance.PushBackKey(OnBackKey, true);

                _fieldCardTouchHandler.onLongPress(_FieldCard);
            }

            protected override void _OnExit()
            {
                GameSingleton<BackKeyManager>.Instance.RemoveIfContains(_backKeySeq);
            }

            public override void OnPointerUp(PointerEventData eventData)
            {
                GoToNextState(_State.Default);
            }
        }
    }
}
