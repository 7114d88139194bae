/*
 * Builds the random-matching search filters and room definitions for rank and event battles on top
 * of the shared matching state machine. SetupMatchingParams must run first. It stores the rate,
 * ranking, match models and divisor that are read later, and it fills the message parameters sent
 * during battle preparation. When the base class reports a connection, _StartMatching does one of
 * two things. For beginner rank matches it stops at the in-room state. Otherwise it asks the
 * network to join a random room in a per-battle-type SQL lobby, filtered on columns C0 to C3. If
 * no room matches, _CreateRoom opens a room whose custom properties carry the same columns, so
 * later searchers can find it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Mana.Framework.RealtimeNetwork;
using Mana.Library;
using Mana.Model;
using Mana.Model.Battle;
using Mana.Model.Deck;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;
using Mana.Model.Profile;
using UniRx;
using UnityEngine;

namespace Mana.GameComponent.BattleNetwork
{
    /// <summary>
    /// Overrides the _StartMatching, _OnRandomJoinFailed and _CreateRoom hooks. Timers, state
    /// changes and failure reports stay in RandomMatchingLogicBase.
    /// </summary>
    public class MatchingLogic : RandomMatchingLogicBase
    {
        private const double DEFAULT_MSEC_TIMEOUT = 20000;
        
        private Rate _rate;
        private Ranking _ranking;
        private UserEventMatchModel _userEventMatch;
        private UserRankMatchModel _userRankMatch;
        private RankModel _userRank;
        /// <summary>
        /// Divisor that buckets the rate for event matches. A value of 0 puts every player in
        /// bucket 0 (see _MakeDividedRate).
        /// </summary>
        private uint _numDivideRate;
        /// <summary>
        /// When true, _StartMatching skips the lobby search entirely.
        /// </summary>
        private bool _isRankMatchBeginner;
        /// <summary>
        /// Written into C1 of rooms this player creates. A searcher whose opponent list holds this
        /// id filters the room out.
        /// </summary>
        private uint _userId;
        
        private const string SQL_LOBBY_NAME = "MatchingLogicSqlLobby";
        /// <summary>
        /// Column names for the SQL lobby. ToString on each member yields the same strings as the
        /// property-key constants below, which ties room properties to filter clauses.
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
            C9,
        }

        /// <summary>
        /// Used by every battle type: C0 holds the battle type as an int.
        /// </summary>
        private static class Common
        {
            public const string CUSTOM_ROOM_PROPERTIES_KEY_BATTLETYPE = "C0";
        }
        
        /// <summary>
        /// Event rooms store the creator id, the bucketed rate and the league id. The filter tests
        /// the id with NOT IN and the other two by equality.
        /// </summary>
        private static class EventMatch
        {
            public const string CUSTOM_ROOM_PROPERTIES_KEY_EXCLUDED = "C1";
            public const string CUSTOM_ROOM_PROPERTIES_KEY_RATE = "C2";
            public const string CUSTOM_ROOM_PROPERTIES_KEY_LEAGUE_ID = "C3";
        }
        
        /// <summary>
        /// Rank rooms reuse C1 for the creator id and put the rank group in C2.
        /// </summary>
        private static class RankMatch
        {
            public const string CUSTOM_ROOM_PROPERTIES_KEY_EXCLUDED = "C1";
            public const string CUSTOM_ROOM_PROPERTIES_KEY_GROUP = "C2";
        }

        /// <summary>
        /// The parameterless base constructor runs, so _Initialize is called here. It stores the
        /// network and handler, registers the listener and creates the message dictionary.
        /// </summary>
        public MatchingLogic(INetwork network, IMatchingHandler matchingHandler)
        {
            _Initialize(network, matchingHandler);
        }

        /// <summary>
        /// ランクマッチで初心者マッチするか
        /// </summary>
        public bool IsRankMatchBeginner
        {
            get { return _isRankMatchBeginner; }
        }

        /// <summary>
        /// マッチングパラメータの設定
        /// </summary>
        public void SetupMatchingParams(UserDeck userDeck, BattleType battleType, UserProfile userProfile, RankModel userRank, UserEventMatchModel userEventMatch, UserRankMatchModel userRankMatch, int winNum, int loseNum, Rate rate, Ranking ranking, uint numDivideRate, bool isRankMatchBeginner = false)
        {
            // Must run before StartMatching, because _StartMatching and _CreateRoom read these
            // fields. userProfile, its models and userRank are dereferenced here.
            _battleType = battleType;
            _rate = rate;
            _ranking = ranking;
            _userEventMatch = userEventMatch;
            _userRankMatch = userRankMatch;
            _userRank = userRank;
            _numDivideRate = numDivideRate;
            _isRankMatchBeginner = isRankMatchBeginner;
            _userId = userProfile.UserProfileModel.SakashoUserId;
            
            // These entries are what GetMessageParams returns to the listener. Rate and ranking go
            // in as whole objects.
            _messageParams["battleType"] = _battleType;
            _messageParams["userId"] = userProfile.UserProfileModel.SakashoUserId;
            _messageParams["userDeck"] = userDeck;
            _messageParams["userName"] = userProfile.UserProfileModel.UserName;
            _messageParams["titleName"] = userProfile.CurrentTitleModel.Name;
            _messageParams["rankId"] = userRank.ID;
            _messageParams["winNum"] = winNum;
            _messageParams["loseNum"] = loseNum;
            _messageParams["rate"] = _rate;
            _messageParams["ranking"] = _ranking;
        }
        
        protected override void _OnRandomJoinFailed()
        {
            // A random join that finds no room falls through to creating one, so this player
            // becomes the host that later searchers join.
            _CreateRoom();
        }

        protected override void _StartMatching()
        {
            // Beginner rank matches only mark the state as in the room and issue no join or create
            // request here. The base timer then reports TIMEOUT unless a match is reported first.
            if (_isRankMatchBeginner)
            {
                _state = State.IN_THE_ROOM;
                return;
            }
            
            List<uint> excluded = new List<uint>();
            // Example for a rank match with opponents 5 and 9 and group 1: the filter becomes "C0
            // = <battle type> AND C1 NOT IN (5, 9) AND C2 = 1". Aggregate is only reached for a
            // non-empty list, since it throws on an empty sequence.
            var sqlLobbyFilter = string.Format("{0} = {1}", SQLLobbyColumn.C0, (int)_battleType);
            switch (_battleType)
            {
                case BattleType.RankBattle:
                    excluded = _userRankMatch.OpponentUserIds.ToList();
                    if (excluded.Count > 0)
                    {
                        sqlLobbyFilter += string.Format(" AND {0} NOT IN ({1})",
                            SQLLobbyColumn.C1,
                            excluded.Select(userId => userId.ToString()).Aggregate((a, b) => a + ", " + b));
                    }
                    // The group clause is added even when no opponents are excluded.
                    sqlLobbyFilter += string.Format(" AND {0} = {1}", SQLLobbyColumn.C2, _MakeGroupIdFromRank(_userRank));
                    break;
                
                case BattleType.EventBattle:
                    excluded = _userEventMatch.OpponentUserIds.ToList();
                    if (excluded.Count > 0)
                    {
                        sqlLobbyFilter += string.Format(" AND {0} NOT IN ({1})",
                            SQLLobbyColumn.C1,
                            excluded.Select(userId => userId.ToString()).Aggregate((a, b) => a + ", " + b));
                    }
                    // Rate bucket and league must both equal the room's values. Other battle
                    // types, such as free battles, keep only the C0 clause.
                    sqlLobbyFilter += string.Format(" AND {0} = {1}", SQLLobbyColumn.C2, _MakeDividedRate(_rate, _numDivideRate));
                    sqlLobbyFilter += string.Format(" AND {0} = {1}", SQLLobbyColumn.C3, (int)_userEventMatch.EventLeagueId);
                    break;
            }

            // The lobby name includes the battle type, so searches and rooms of different battle
            // types sit in separate lobbies as well as being split by C0.
            RNTypedLobby sqlLobby = new RNTypedLobby(_GetLobbyName(), RNLobbyType.SqlLobby);

            IDictionary playersExtendedProperties = new Dictionary<string, object>();

            _network.JoinRandomRoom(playersExtendedProperties, 2, sqlLobby, sqlLobbyFilter);
        }

        protected override void _CreateRoom()
        {
            // Keys added here must match the columns that the filter in _StartMatching tests.
            // customRoomPropertiesForLobby lists which keys the lobby exposes to that filter.
            RNRoomOptions option = new RNRoomOptions();
            option.customRoomProperties.Add(Common.CUSTOM_ROOM_PROPERTIES_KEY_BATTLETYPE, (int)_battleType);
            switch (_battleType)
            {
                case BattleType.RankBattle:
                    // The creator's own id goes in C1, so a searcher whose opponent list holds it
                    // will not join this room.
                    option.customRoomProperties.Add(RankMatch.CUSTOM_ROOM_PROPERTIES_KEY_EXCLUDED, (int)_userId);
                    option.customRoomProperties.Add(RankMatch.CUSTOM_ROOM_PROPERTIES_KEY_GROUP, _MakeGroupIdFromRank(_userRank));
                    option.customRoomPropertiesForLobby = new string[]
                        {
                            SQLLobbyColumn.C0.ToString(),
                            SQLLobbyColumn.C1.ToString(),
                            SQLLobbyColumn.C2.ToString(),
                        }
                    ;
                    break;

                case BattleType.EventBattle:
                    option.customRoomProperties.Add(EventMatch.CUSTOM_ROOM_PROPERTIES_KEY_EXCLUDED, (int)_userId);
                    option.customRoomProperties.Add(EventMatch.CUSTOM_ROOM_PROPERTIES_KEY_RATE, _MakeDividedRate(_rate, _numDivideRate));
                    option.customRoomProperties.Add(EventMatch.CUSTOM_ROOM_PROPERTIES_KEY_LEAGUE_ID, (int)_userEventMatch.EventLeagueId);
                    option.customRoomPropertiesForLobby = new string[]
                        {
                            SQLLobbyColumn.C0.ToString(),
                            SQLLobbyColumn.C1.ToString(),
                            SQLLobbyColumn.C2.ToString(),
                            SQLLobbyColumn.C3.ToString(),
                        };
                    break;

                // Free battles expose only the battle type. Any other battle type adds C0 but sets
                // no lobby column list.
                case BattleType.FreeBattle:
                    option.customRoomPropertiesForLobby = new string[]
                        {
                            SQLLobbyColumn.C0.ToString(),
                        };
                    break;
            }

            RNTypedLobby sqlLobby = new RNTypedLobby(_GetLobbyName(), RNLobbyType.SqlLobby);
            _network.CreateRoom(_GenerateRoomName(), option, sqlLobby);
        }

        /// <summary>
        /// Buckets a rate by dividing it by numDivideRate, truncating to an int and capping at 7.
        /// Example: rate 1000 with divisor 200 gives 5, and rate 2000 gives 10, which is capped to
        /// 7. A divisor of 0 returns 0 instead of dividing.
        /// </summary>
        public static int _MakeDividedRate(Rate rate, uint numDivideRate)
        {
            if (numDivideRate == 0) return 0;
            return Math.Min(7, (int)(rate.Value / numDivideRate));
        }

        /// <summary>
        /// The post-ELO thresholds apply only when a rank-match model is set and reports ELO rate
        /// matching. Otherwise, including before SetupMatchingParams has run, the older thresholds
        /// apply.
        /// </summary>
        public int _MakeGroupIdFromRank(RankModel rankModel)
        {
            return _userRankMatch == null || _userRankMatch.IsELORateRankMatch() == false ?
                _MakeGroupIdFromRankBeforeELORateRankMatch(rankModel) : _MakeGroupIdFromRankAfterELORateRankMatch(rankModel);
        }

        public static int _MakeGroupIdFromRankBeforeELORateRankMatch(RankModel rankModel)
        {
            // RateRankマッチ実装前はランクマッチもレートの表記がBプラからだった
            return rankModel.ID < Config.BPLUSRANK_ID ? 2 :
                (rankModel.ID < Config.DRANK_ID) ? 1 :
                0;
        }

        /// <summary>
        /// Returns group 2 below ARANK_ID, 1 below DRANK_ID and 0 otherwise. It differs from the
        /// earlier variant only in the first threshold.
        /// </summary>
        public static int _MakeGroupIdFromRankAfterELORateRankMatch(RankModel rankModel)
        {
            return rankModel.ID < Config.ARANK_ID ? 2 :
                (rankModel.ID < Config.DRANK_ID) ? 1 :
                0;
        }

        private string _GenerateRoomName()
        {
            // UnityEngine.Random.value lies in [0, 1], so the name is "R" followed by the text of
            // a float between 0 and int.MaxValue.
            return "R" + (UnityEngine.Random.value * int.MaxValue).ToString();
        }

        private string _GetLobbyName()
        {
            // Gives one lobby per battle type, for example "MatchingLogicSqlLobby_RankBattle".
            return SQL_LOBBY_NAME + "_" + _battleType.ToString();
        }
    }
}
