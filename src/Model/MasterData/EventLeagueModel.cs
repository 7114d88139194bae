/*
 * Holds an event league record: event ID, unique key, start and end times as strings, news ID, the
 * required rank IDs, and text fields. Each time check re-parses StartTime or EndTime with the
 * "yyyy/MM/dd HH:mm:ss" pattern. IsOpen, IsPast and CanClaimRewards compare against a time the
 * caller passes in. IsExpired reads the current JST time itself.
 */
using System;
using UniRx;

namespace Mana.Model.MasterData
{
    public class EventLeagueModel
    {
        public EventLeagueModel()
        {
        }

        public EventLeagueModel(uint id, uint eventID, string uniqueKey, string startTime, string endTime, uint newsId, uint[] requireRankIDs, string leagueName, string description, string rule)
        {
            ID = id;
            EventID = eventID;
            UniqueKey = uniqueKey;
            StartTime = startTime;
            EndTime = endTime;
            NewsId = newsId;
            // Null required ranks become an empty array.
            RequireRankIDs = requireRankIDs ?? new uint[0];
            LeagueName = leagueName;
            Description = description;
            Rule = rule;
        }

        public uint ID
        {
            get;
            private set;
        }

        public uint EventID
        {
            get;
            private set;
        }

        public string UniqueKey
        {
            get;
            private set;
        }

        public string StartTime
        {
            get;
            private set;
        }

        public string EndTime
        {
            get;
            private set;
        }

        public uint NewsId
        {
            get;
            private set;
        }

        public uint[] RequireRankIDs
        {
            get;
            private set;
        }

        public string LeagueName
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }

        public string Rule
        {
            get;
            private set;
        }

        public bool IsOpen(DateTime now, double additionalMinutes = 0)
        {
            var start = Mana.Library.DateTimeUtil.ParseDate(StartTime, "yyyy/MM/dd HH:mm:ss");
            var end = Mana.Library.DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // Open means start <= now < end + additionalMinutes, so the start bound is inclusive
            // and the end bound exclusive. For example, an end of 12:00 with 30 extra minutes
            // keeps 12:10 open and closes at 12:30.
            return end.AddMinutes(additionalMinutes) > now && now >= start;
        }

        public bool IsPast(DateTime now)
        {
            var end = Mana.Library.DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // The check is strictly after the end, so at exactly the end instant both this and
            // IsOpen with no extra minutes return false.
            return now > end;
        }

        public bool CanClaimRewards(DateTime now, double offsetMinutes)
        {
            var end = Mana.Library.DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // For example, an end of 12:00 with an offset of 60 allows claims only after 13:00.
            return now > end.AddMinutes(offsetMinutes);
        }

        public bool IsExpired()
        {
            var end = Mana.Library.DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // Expiry is the end plus Config.RANKING_REWARD_EXPIRED_DAYS days, and only a time
            // strictly later than that counts as expired.
            var expiredTime = end.AddDays(Config.RANKING_REWARD_EXPIRED_DAYS);
            if (TimeManager.Instance.GetCurrentJSTTime() > expiredTime)
            {
                return true;
            }
            return false;
        }
    }
}
