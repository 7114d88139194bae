/*
 * Drives random matchmaking as a state machine shared by subclasses. StartMatching starts a
 * timeout and connects. Network callbacks then move the state from START through
 * BEFORE_IN_THE_ROOM and IN_THE_ROOM to MATCHED, and each callback checks the current state before
 * acting. Subclasses fill in _StartMatching, _OnRandomJoinFailed and _CreateRoom to decide how
 * rooms are searched for and created. Unexpected callbacks, timeouts and a pause while in the room
 * go through _Error. _Error reports the reason, stops the timer, leaves the room, disconnects and
 * returns to START so matching can begin again.
 */
using System;
using System.Collections.Generic;
using Mana.Framework.RealtimeNetwork;
using Mana.Library;
using Mana.Model.Battle;
using UniRx;

namespace Mana.GameComponent.BattleNetwork
{
    public abstract class RandomMatchingLogicBase : IMessageHandlerDelegate
    {
        /// <summary>
        /// 20 seconds, used as the default for StartMatching.
        /// </summary>
        private const double DEFAULT_MSEC_TIMEOUT = 20000;
        
        /// <summary>
        /// Only START lets StartMatching begin a search, and every _Error call returns here.
        /// </summary>
        protected enum State
        {
            START,              // 開始
            BEFORE_IN_THE_ROOM, // 対戦相手待ち中
            IN_THE_ROOM,        // 部屋にいる
            MATCHED,            // 対戦相手を見つけた
        }
        
        protected INetwork _network;
        protected IMatchingHandler _matchingHandler;
        protected State _state;
        /// <summary>
        /// Subscription to the timeout. It is non-null from StartMatching until the next
        /// _StopTimer.
        /// </summary>
        protected IDisposable _timer;
        protected Dictionary<string, object> _messageParams;
        protected BattleType _battleType;

        /// <summary>
        /// Leaves every field unset, so a subclass using it must call _Initialize itself.
        /// </summary>
        public RandomMatchingLogicBase() { }
        
        public RandomMatchingLogicBase(INetwork network, IMatchingHandler matchingHandler)
        {
            _Initialize(network, matchingHandler);
        }

        /// <summary>
        /// ActivateListener runs before the dictionary exists. Because it is virtual, an override
        /// cannot rely on _messageParams yet.
        /// </summary>
        protected virtual void _Initialize(INetwork network, IMatchingHandler matchingHandler)
        {
            _network = network;
            _matchingHandler = matchingHandler;
            ActivateListener();
            _messageParams = new Dictionary<string, object>();
        }

        public Dictionary<string, object> GetMessageParams()
        {
            return _messageParams;
        }

        public virtual void ActivateListener()
        {
            _network.SetListener<PrepareBattleMessageHandler>();
            _network.GetListener<PrepareBattleMessageHandler>().SetDelegate(this);
        }

        public void StartMatching(double msec_timeout = DEFAULT_MSEC_TIMEOUT)
        {
            // Initialize runs on every call, whatever the state.
            _network.Initialize();
            switch (_state)
            {
                case State.START:
                    // The timer starts before Connect, so its budget (20 seconds by default)
                    // covers connecting, searching and waiting in the room.
                    _timer = Observable.Timer(TimeSpan.FromMilliseconds(msec_timeout))
                                       .Subscribe(_ => _OnTimeout());
                    _network.Connect(string.Empty);
                    _state = State.BEFORE_IN_THE_ROOM;
                    break;

                // A second call while searching is ignored. A call while IN_THE_ROOM falls to the
                // default branch and fails with FATAL_ERROR.
                case State.BEFORE_IN_THE_ROOM:
                    break;

                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;
                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }

        public void CancelMatching()
        {
            // Only a search not yet in a room is cancelled without a report. The state is set to
            // START first, so a later OnError is ignored and OnLeftRoom keeps START. In a room,
            // the default branch reports FATAL_ERROR.
            switch (_state)
            {
                case State.START:
                    break;
                
                case State.BEFORE_IN_THE_ROOM:
                    _state = State.START;
                    _network.LeaveRoom();
                    _network.Disconnect();
                    _StopTimer();
                    break;

                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;

                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }
        #region IMessageHandlerDelegate implementation

        /// <summary>
        /// The connection made by StartMatching arrives in BEFORE_IN_THE_ROOM and hands over to the
        /// subclass's _StartMatching.
        /// </summary>
        public void OnConnected()
        {
            switch (_state)
            {
                case State.START:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
                
                case State.BEFORE_IN_THE_ROOM:
                    _StartMatching();
                    break;

                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;

                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }

        public void OnCreatedRoom()
        {
            switch (_state)
            {
                case State.START:
                    _Error(FailureReason.FATAL_ERROR);
                    break;

                case State.BEFORE_IN_THE_ROOM:
                    _OnCreatedRoom();
                    break;
                
                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;

                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }

        /// <summary>
        /// Random rooms pass no room name to the handler.
        /// </summary>
        protected virtual void _OnCreatedRoom()
        {
            _matchingHandler.OnRoomCreated(string.Empty);
        }

        /// <summary>
        /// Runs in any state. The timeout is cancelled before the handler hears of the match.
        /// </summary>
        public void OnMatchingSucceeded(JoinedUser selfJoinedUser, JoinedUser opponentJoinedUser, uint firstAttackerUserId)
        {
            _StopTimer();
            _state = State.MATCHED;
            _matchingHandler.OnMatchingSuccess(selfJoinedUser, opponentJoinedUser, firstAttackerUserId);
        }

        public void OnPlayerConnected()
        {

        }

        public void OnJoinedRoom()
        {
            // Set unconditionally. From here a timeout reports TIMEOUT rather than
            // JOIN_ROOM_FATAL, and a pause fails the match.
            _state = State.IN_THE_ROOM;
        }

        public void OnWaitingSyncUserCollection()
        {
            // Stops the timer without changing state, so the sync step is not bounded by the
            // matching timeout.
            _StopTimer();
            _matchingHandler.OnWaitingSyncUserCollection();
        }

        public void OnLeftRoom()
        {
            // Going back to BEFORE_IN_THE_ROOM means a later callback, such as a new connection,
            // can start the search again. A matching already reset to START stays there.
            if (_state != State.START)
            {
                _state = State.BEFORE_IN_THE_ROOM;
            }
            _network.OnLeftRoom();
        }

        public virtual void OnJoinedLobby()
        {
        }

        public void OnError(ServerError errorType)
        {
            switch (_state)
            {
                case State.START:
                    break;

                case State.BEFORE_IN_THE_ROOM:
                    _Error(FailureReason.FATAL_ERROR);
                    break;

                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;
                    
                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }
        
        /// <summary>
        /// Hands off to the subclass only while still searching. MatchingLogic creates its own room
        /// there.
        /// </summary>
        public void OnRandomJoinFailed()
        {
            switch (_state)
            {
                case State.START:
                    _Error(FailureReason.FATAL_ERROR);
                    break;

                case State.BEFORE_IN_THE_ROOM:
                    _OnRandomJoinFailed();
                    break;
                
                case State.MATCHED:
                    _Error(FailureReason.ALREADY_MATCHED);
                    break;

                default:
                    _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }

        protected virtual void _OnRandomJoinFailed()
        {
        }
        

        /// <summary>
        /// Fixed-join failures are ignored by random matching.
        /// </summary>
        public void OnFixedJoinFailed(int errorCode)
        {
        }

        /// <summary>
        /// Example with the 20-second default: still outside a room after 20 s gives
        /// JOIN_ROOM_FATAL, while in a room without an opponent gives TIMEOUT.
        /// </summary>
        protected void _OnTimeout()
        {
            switch (_state)
            {
                case State.START:
                    break;

                case State.BEFORE_IN_THE_ROOM:
                    _Error(FailureReason.JOIN_ROOM_FATAL);
                    break;

                case State.IN_THE_ROOM:
                    _Error(FailureReason.TIMEOUT);
                    break;

                case State.MATCHED:
                   _Error(FailureReason.ALREADY_MATCHED);
                    break;

                default:
                   _Error(FailureReason.FATAL_ERROR);
                    break;
            }
        }

        /// <summary>
        /// pauseStatus is not read, so pausing or resuming while IN_THE_ROOM fails the match. Every
        /// other state ignores it.
        /// </summary>
        public void OnApplicationPause(bool pauseStatus)
        {
            switch (_state)
            {
                case State.START:
                    break;

                case State.IN_THE_ROOM:
                    _Error(FailureReason.APPLICATION_PAUSED);
                    break;
                
                case State.MATCHED:
                    break;

                default:
                    break;
            }
        }
        #endregion

        protected virtual void _StartMatching()
        {
            // 子クラスで実装する
        }

        protected virtual void _CreateRoom()
        {
            // 子クラスで実装する
        }

        /// <summary>
        /// The handler is told first. Then the timer, room and connection are torn down and the
        /// state returns to START, after which StartMatching can begin again.
        /// </summary>
        protected void _Error(FailureReason reason)
        {
            _matchingHandler.OnMatchingFailure(reason);
            _StopTimer();
            _network.LeaveRoom();
            _network.Disconnect();
            _state = State.START;
        }

        protected virtual void _StopTimer()
        {
            // A second call finds _timer null and does nothing.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
