/*
 * Collects one past event match result: the event title, the final rank from the ranking data, the
 * league's start and end times, the record, the league and rank names, and the user's state.
 */
using Mana.Model.Card;
using Mana.Model.Colosseum.EventMatch;
using Mana.Model.MasterData;
using Mana.TransactionObject;

namespace Mana.Model.Colosseum
{
    public class UserPastRanking
    {
        public UserPastRanking(UserEventMatch userEventMatch, RankData rankData, EventMatchModel eventMatch, EventLeagueModel eventLeague, RankModel rankModel)
        {
            Title = eventMatch.EventName;
            RankingCount = (uint)rankData.Rank;
            // Term always has two entries, with the start time at index 0 and the end time at
            // index 1.
            Term = new[] { eventLeague.StartTime, eventLeague.EndTime };
            // For three-losses-end events the record is the point total, so Record and PointNum
            // hold the same value; every other type records the win count.
            Record = (eventMatch.EventMatchType == Mana.Model.EventMatch.EventMatchType.THREE_TIMES_LOSE_END) ? userEventMatch.Point : userEventMatch.WinNum;
            PointNum = userEventMatch.Point;
            LeagueName = eventLeague.LeagueName;
            RankName = rankModel.RankName;
            RankId = rankModel.ID;
            // Reads State through GetModel, so the UserEventMatch must have been built with a
            // record model.
            State = userEventMatch.GetModel().State;
            EventMatchType = eventMatch.EventMatchType;
        }

        public string Title { get; private set; }
        public uint RankingCount { get; private set; }
        public string[] Term { get; private set; }
        public uint Record { get; private set; }
        public uint PointNum { get; private set; }
        public string LeagueName { get; private set; }
        public string RankName { get; private set; }
        public uint RankId { get; private set; }
        public int State { get; private set; }
        public Mana.Model.EventMatch.EventMatchType EventMatchType { get; private set; }
    }
}
