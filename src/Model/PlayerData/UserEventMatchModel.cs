/*
 * Tracks one player's progress in an event match: win and loss counts, points, rate, winning
 * streak, reward state, final rank order, rank and the opponents met. Each numeric field sits in a
 * GuardProperty wrapper behind a property with a private setter, so only the constructor and the
 * methods below change it. Battle results come in either through AddPoint, which moves points by a
 * signed amount, or through Win, Lose and Reset, which act only for the THREE_TIMES_LOSE_END match
 * type.
 */
using System;
using Mana.Model.EventMatch;
using GuardProperty;

namespace Mana.Model.PlayerData {
	public class UserEventMatchModel
	{
        /// <summary>
        /// Values stored in State; the constructor takes a raw int, so State can also hold numbers
        /// outside this enum.
        /// </summary>
        public enum UserEventState
        {
            CREATED = 0,
            GOT_REWARD = 1,
        }
        
        private GuardUint _ID = new GuardUint();
		private GuardUint _EventId = new GuardUint();
		private GuardUint _EventLeagueId = new GuardUint();
		private GuardUint _WinNum = new GuardUint();
		private GuardUint _LoseNum = new GuardUint();
		private GuardUint _Point = new GuardUint();
		private GuardUint _Rate = new GuardUint();
		private GuardUint _ContinuousWinNum = new GuardUint();
		private GuardInt _State = new GuardInt();
		private GuardUint _FinalRankOrder = new GuardUint();
		private GuardUint _RankId = new GuardUint();

        public UserEventMatchModel() {}

        public UserEventMatchModel(
            uint id,
            uint eventId,
            uint eventLeagueId,
            uint winNum,
            uint loseNum,
            uint point,
            uint rate,
            uint continuousWinNum,
            int state,
			uint finalRankOrder,
			uint rankId,
            uint[] opponentUserIds)
        {
			ID = id;
			EventId = eventId;
			EventLeagueId = eventLeagueId;
			WinNum = winNum;
			LoseNum = loseNum;
            Point = point;
			Rate = rate;
			ContinuousWinNum = continuousWinNum;
			State = state;
            FinalRankOrder = finalRankOrder;
            RankId = rankId;
            OpponentUserIds = opponentUserIds ?? new uint[0];
        }

        public uint ID
        {
            get { return _ID; }
            private set { _ID.Value = value; }
        }

        public uint EventId
        {
            get { return _EventId; }
            private set { _EventId.Value = value; }
        }

        public uint EventLeagueId
        {
            get { return _EventLeagueId; }
            private set { _EventLeagueId.Value = value; }
        }
        
        public uint WinNum
        {
            get { return _WinNum; }
            private set { _WinNum.Value = value; }
        }

        public uint LoseNum
        {
            get { return _LoseNum; }
            private set { _LoseNum.Value = value; }
        }

        public uint Point
        {
            get { return _Point; }
            private set { _Point.Value = value; }
        }

        public uint Rate
        {
            get { return _Rate; }
            private set { _Rate.Value = value; }
        }

        public uint ContinuousWinNum
        {
            get { return _ContinuousWinNum; }
            private set { _ContinuousWinNum.Value = value; }
        }

        public int State
        {
            get { return _State; }
            private set { _State.Value = value; }
        }

        public uint FinalRankOrder
        {
            get { return _FinalRankOrder; }
            private set { _FinalRankOrder.Value = value; }
        }

        public uint RankId
        {
            get { return _RankId; }
            private set { _RankId.Value = value; }
        }

        public uint[] OpponentUserIds { get; private set; }

        /// <summary>
        /// True only when the player has no wins, no losses and no final rank order yet.
        /// </summary>
        public bool HasNotBattled { get { return WinNum == 0 && LoseNum == 0 && FinalRankOrder == 0; }}

        /// <summary>
        /// A positive amount counts as a win and extends the streak, a negative one counts as a
        /// loss and ends it, and zero changes nothing.
        /// </summary>
        public void AddPoint(int point)
        {
            if (point > 0)
            {
                Point += (uint) point;
                ContinuousWinNum++;
                WinNum++;
            }

            if (point < 0)
            {
                // The sum is done in int so a drop below zero is clamped to 0: Point 3 with point
                // -5 gives -2, which is stored as 0.
                int pointInt = (int)Point;
                pointInt += point;
                
                Point = (uint)(pointInt < 0 ? 0 : pointInt);
                ContinuousWinNum = 0;
                LoseNum++;
            }
        }

        public void ClaimReward()
        {
            // HasGotReward checks for exactly this value.
            State = (int)UserEventState.GOT_REWARD;
        }

        public bool HasGotReward()
        {
            return State == (int) UserEventState.GOT_REWARD;
        }

        public void UpdateRate(uint newValue)
        {
            Rate = newValue;
        }

        public void UpdateFinalRankOrder(int newValue)
        {
            FinalRankOrder = (uint)newValue;
        }

        public void UpdatePoint(uint newValue)
        {
            Point = newValue;
        }

        /// <summary>
        /// Moves the record to another league and copies the rank from the given rank-match model
        /// in the same call; the model must not be null.
        /// </summary>
        public void UpdateEventLeagueId(uint eventLeagueId, UserRankMatchModel userRankMatchModel)
        {
            EventLeagueId = eventLeagueId;
            RankId = userRankMatchModel.Rank;
        }

        public void UpdateOpponentUserIds(uint[] opponentUserIds)
        {
            OpponentUserIds = opponentUserIds;
        }

        /// <summary>
        /// Other match types leave the record unchanged, as they do in Lose and Reset.
        /// </summary>
        public void Win(EventMatchType eventMatchType)
        {

            switch (eventMatchType)
            {
                case EventMatchType.THREE_TIMES_LOSE_END:
                    WinNum++;
                    ContinuousWinNum++;
                    // Points never fall below the win count: WinNum going from 2 to 3 with Point 1
                    // sets Point to 3, while Point 5 stays 5.
                    Point = Math.Max(WinNum, Point);
                    break;
            }
        }

        public void Lose(EventMatchType eventMatchType)
        {
            switch (eventMatchType)
            {
                case EventMatchType.THREE_TIMES_LOSE_END:
                    ContinuousWinNum = 0;
                    LoseNum++;
                    break;
            }
        }

        /// <summary>
        /// Clears wins, losses and the streak but keeps Point, Rate, State and the rank fields.
        /// </summary>
        public void Reset(EventMatchType eventMatchType)
        {
            switch (eventMatchType)
            {
                case EventMatchType.THREE_TIMES_LOSE_END:
                    WinNum = 0;
                    ContinuousWinNum = 0;
                    LoseNum = 0;
                    break;
            }
        }
	}
}
