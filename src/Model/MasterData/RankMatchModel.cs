/*
 * Describes one rank match season whose start and end times are stored as text and parsed with the
 * "yyyy/MM/dd HH:mm:ss" pattern each time they are checked. The time checks compare those parsed
 * times with a time the caller passes in, except IsExpired, which reads the current JST time from
 * TimeManager. The two rating checks compare the ID with a single rank match ID constant in
 * Config.RankMatch.
 */
using System;
using Mana.Library;

namespace Mana.Model.MasterData
{
    public class RankMatchModel
    {
        public RankMatchModel() { }
        public RankMatchModel(uint id, string uniqueKey, string startTime, string endTime, string name, string description, string rule)
        {
            this.ID = id;
            this.UniqueKey = uniqueKey;
            this.StartTime = startTime;
            this.EndTime = endTime;
            this.Name = name;
            this.Description = description;
            this.Rule = rule;
        }

        public uint ID { get; private set; }
        public string UniqueKey { get; private set; }       //詳細サーバー接続のUrlに使用するキー
        public string StartTime { get; private set; }       //開始時間
        public string EndTime { get; private set; }         //終了時間
        public string Name { get; private set; }            //名前
        public string Description { get; private set; }     //説明
        public string Rule { get; private set; }            //ルール

        /// <summary>
        /// 現在、開催中かどうか
        /// </summary>
        /// <param name="now"></param>
        /// <param name="additionalMinutes">期間に加算する分</param>
        /// <returns></returns>
        public bool IsOpen(DateTime now, double additionalMinutes = 0)
        {
            // Both times are parsed again on every call, so any change to the parsing or the
            // stored format affects every check.
            var startTime = DateTimeUtil.ParseDate(StartTime, "yyyy/MM/dd HH:mm:ss");
            var endTime = DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // The window includes the start and excludes the extended end; for example, with an
            // end of 12:00 and additionalMinutes of 30, a now of 12:10 is still open and 12:30 is
            // not.
            return (endTime.AddMinutes(additionalMinutes) > now) && (now >= startTime);
        }

        /// <summary>
        /// 現在報酬を受け取れるかどうか
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        public bool CanClaimRewards(DateTime now, double offsetMinutes)
        {
            // Unlike IsOpen, this is true only strictly after the end plus offsetMinutes; for
            // example, with an end of 12:00 and an offset of 10, it becomes true just after 12:10.
            var endTime = DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // 終了していなければ報酬は受け取れない
            return now > endTime.AddMinutes(offsetMinutes);
        }

        /// <summary>
        /// ELOレートのランクマッチかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsELORateRankMatch()
        {
            // Only the one ID in Config.RankMatch returns false, so every other ID, lower ones
            // included, counts as an ELO-rate match.
            if (ID == Config.RankMatch.RANK_MATCH_ID_2017_08)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// ELOレート導入以降のランマチかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsAfterELORateRankMatch()
        {
            // Returns false for every ID up to and including the Config.RankMatch ID, and true
            // only for higher IDs.
            if (ID <= Config.RankMatch.RANK_MATCH_ID_2017_08)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 期間等により報酬が期限切れかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsExpired()
        {
            var endTime = DateTimeUtil.ParseDate(EndTime, "yyyy/MM/dd HH:mm:ss");
            // Expiry comes Config.RANKING_REWARD_EXPIRED_DAYS days after the parsed end time, and
            // the check is a strict comparison with the current JST time.
            var expireTime = endTime.AddDays(Config.RANKING_REWARD_EXPIRED_DAYS);
            if ( TimeManager.Instance.GetCurrentJSTTime() > expireTime)
            {
                return true;
            }
            return false;
        }
    }
}
