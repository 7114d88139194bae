/*
 * Runs arena random matching in an SQL lobby. SetupMatchingParams sets the battle type, rate, user
 * id and message parameters; StartMatching then stores the timeouts and range settings before
 * handing over to the base matching flow. Each attempt joins a random room whose properties match
 * the battle type, a rate window and an exclusion list. A failed join widens the window by one
 * step and opens its own room advertising those same properties. A created room is left after the
 * waiting timeout, and joining the lobby again while in the IN_THE_ROOM state starts the next
 * attempt, until the retry count is exceeded.
 */
using Mana.Framework.RealtimeNetwork;
using Mana.Model.Battle;
using Mana.Model;
using static Mana.Model.Config;
using Mana.Model.Deck;
using Mana.Model.Profile;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;

namespace Mana.GameComponent.BattleNetwork
{
    public class ArenaMatchingLogic : RandomMatchingLogicBase
    {
        /// <summary>
        /// These are generic SQL lobby property keys: C0 holds the battle type, C1 the rate and C2
        /// the user id.
        /// </summary>
        private enum SQLLobbyColumn
        {
            C0,
            C1,
            C2,
            C3,
            C4,
            C5,
            C6,
            C7,
            C8,
            C9
        }

        private const string SQL_LOBBY_NAME = "ArenaMatchingLogicSqlLobby";

        public ArenaMatchingLogic(INetwork network, IMatchingHandler matchingHandler)
        {
            this._Initialize(network, matchingHandler);
        }

        public void StartMatching(double msecTimeout, float waitingInRoomMsecTimeout, int rateExpansionRange, int expansionRateRangeRepeatNum, List<uint> excludedMatchingUserIdList)
        {
            this._waitingInRoomMsecTimeout = waitingInRoomMsecTimeout;
            this._rateExpansionRange = rateExpansionRange;
            this._expansionRateRangeRepeatNum = expansionRateRangeRepeatNum;
            this._excludedMatchingUserIdList = excludedMatchingUserIdList;

            this.StartMatching(msecTimeout);
        }

        public void SetupMatchingParams(UserDeck userDeck, BattleType battleType, UserProfile userProfile, int winNum, int loseNum, Rate rate)
        {
            this._battleType = battleType;
            this._arenaRate = rate.Value;
            this._userId = userProfile.UserProfileModel.SakashoUserId;

            this._messageParams["battleType"] = this._battleType;
            this._messageParams["userId"] = userProfile.UserProfileModel.SakashoUserId;
            this._messageParams["userDeck"] = userDeck;
            this._messageParams["userName"] = userProfile.UserProfileModel.UserName;
            this._messageParams["titleName"] = userProfile.CurrentTitleModel.Name;
            this._messageParams["winNum"] = winNum;
            this._messageParams["loseNum"] = loseNum;
            this._messageParams["rate"] = rate;

            // Resets the widening, so each new setup starts from the exact rate.
            this._expansionRateRangeCount = 0;
        }

        public override void OnJoinedLobby()
        {
            if (this._state == RandomMatchingLogicBase.State.IN_THE_ROOM)
            {
                this._StartMatching();
            }
        }

        protected override void _OnRandomJoinFailed()
        {
            this._expansionRateRangeCount++;
            // With a repeat number of 3, failures one to three each widen the window and open a
            // room, and the fourth ends matching with an error.
            if (this._expansionRateRangeCount > this._expansionRateRangeRepeatNum)
            {
                this._Error(FailureReason.LEACHED_MAX_REPEAT_NUM);
                return;
            }

            this._CreateRoom();
        }

        protected override void _StartMatching()
        {
            var expectedCustomRoomProperties = new Dictionary<string, object>();
            var sqlLobby = new RNTypedLobby(this._GetLobbyName(), RNLobbyType.SqlLobby);
            // The rate window widens by rateExpansionRange per failed attempt and is clamped to 0
            // and to LOSE_COUNT_CAP × WIN_COUNT_CAP: rate 1000, range 50 and count 2 give 900 to
            // 1100.
            int arenaRateMin = Math.Max(0, this._arenaRate - this._rateExpansionRange * this._expansionRateRangeCount);
            int arenaRateMax = Math.Min(Config.Arena.LOSE_COUNT_CAP * Config.Arena.WIN_COUNT_CAP, this._arenaRate + this._rateExpansionRange * this._expansionRateRangeCount);

            // Placeholders {3} and {4} wrap C1, so for battle type 2 this reads "C0 = 2 AND 900 <=
            // C1 AND C1 <= 1100".
            var sqlLobbyFilter = string.Format("{0} = {1} AND {3} <= {2} AND {2} <= {4}", SQLLobbyColumn.C0.ToString(), (int)this._battleType, SQLLobbyColumn.C1.ToString(), arenaRateMin, arenaRateMax);
            // Aggregate throws on an empty sequence, so the clause is added only when there are
            // ids; ids 5 and 9 append " AND C2 NOT IN (5, 9)".
            if (this._excludedMatchingUserIdList.Count > 0)
            {
                sqlLobbyFilter += string.Format(" AND {0} NOT IN ({1})", SQLLobbyColumn.C2, this._excludedMatchingUserIdList.Select(userId => userId.ToString()).Aggregate((a, b) => a + ", " + b));
            }

            _network.JoinRandomRoom(expectedCustomRoomProperties, 2, sqlLobby, sqlLobbyFilter);
        }

        protected override void _CreateRoom()
        {
            var roomOption = new RNRoomOptions();
            // These property values are what other players' filters in _StartMatching test.
            roomOption.customRoomProperties.Add(SQLLobbyColumn.C0.ToString(), (int)this._battleType);
            roomOption.customRoomProperties.Add(SQLLobbyColumn.C1.ToString(), this._arenaRate);
            roomOption.customRoomProperties.Add(SQLLobbyColumn.C2.ToString(), (int)this._userId);
            // ロビールームはC0〜C9まで。今回使うSQLLobbyは属性は「できるかぎりシンプルに」という方針で**文字列型はなくす**＆「 マッチングサーバに負荷がかからないように」という理由で使用数が最低限に。
            roomOption.customRoomPropertiesForLobby =  new string[] 
            {
                SQLLobbyColumn.C0.ToString(),
                SQLLobbyColumn.C1.ToString(),
                SQLLobbyColumn.C2.ToString()
            };
            var lobby = new RNTypedLobby(this._GetLobbyName(), RNLobbyType.SqlLobby);
            _network.CreateRoom(string.Empty, roomOption, lobby);
        }

        protected override void _OnCreatedRoom()
        {
            // Leaves the room if no opponent joins in time; _StopTimer clears this timer.
            this._waitingInRoomTimer = Observable.Timer(TimeSpan.FromMilliseconds(this._waitingInRoomMsecTimeout))
                .Subscribe(_ => _network.LeaveRoom());

            base._OnCreatedRoom();
        }

        protected override void _StopTimer()
        {
            base._StopTimer();

            if (this._waitingInRoomTimer != null)
            {
                this._waitingInRoomTimer.Dispose();
                this._waitingInRoomTimer = null;
            }
        }

        private string _GetLobbyName()
        {
            // Appending the battle type gives each type its own lobby, named
            // ArenaMatchingLogicSqlLobby_ followed by the enum name.
            return SQL_LOBBY_NAME + "_" + this._battleType.ToString();
        }

        private IDisposable _waitingInRoomTimer;
        private float _waitingInRoomMsecTimeout;

        private int _arenaRate;
        private uint _userId;
        private int _rateExpansionRange;
        private int _expansionRateRangeRepeatNum;
        /// <summary>
        /// The count of failed joins so far; it multiplies the rate step and is compared with the
        /// repeat limit.
        /// </summary>
        private int _expansionRateRangeCount;
        private List<uint> _excludedMatchingUserIdList;
    }
}
