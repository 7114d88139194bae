/*
 * Holds a player's profile: name, title, currency counts, review flags, induction ids,
 * registration, last battle and last free gacha times. Values enter through the constructor or the
 * Set methods, and most are stored in GuardProperty wrappers and read back as plain values.
 * CanExecuteGacha decides whether the free gacha is available by comparing the JST-converted last
 * run with the current time, first by calendar date and then by which eight-hour window of the day
 * each falls in. The registration check compares registration time plus a span with the
 * JST-converted current time.
 */
using System;
using System.Diagnostics;

using Mana.Library;

using GuardProperty;
using GameComponent = Mana.Framework.GameComponent;

using Debug = UnityEngine.Debug;

namespace Mana.Model.PlayerData {
    public class UserProfileModel {
        /// <summary>
        /// Length in hours of each free gacha window; with 8 the loop in CanExecuteGacha covers
        /// ceil(24 / 8) = 3 windows.
        /// </summary>
        private const int _FREE_GACHA_INTERVAL_HOUR = 8;

        public UserProfileModel() {}

        public UserProfileModel(
            uint id,
            string userName,
            uint titleID,
            uint sakashoUserId,
            int coinNum,
            int dustNum,
            int arenaChipNum,
            bool reviewStoryConditionFlg,
            bool reviewCardConditionFlg,
            bool reviewRankupConditionFlg,
            uint storyInductionId,
            uint rankMatchResultInductionId,
            string registeredDateTime,
            string lastFreeGachaExecutedDateTime,
            string lastBattleDateTime,
            bool tutorialCleared)
        {

            ID                               = id;
            UserName                         = userName;
            TitleID                          = titleID;
            SakashoUserId                    = sakashoUserId;
            CoinNum                          = coinNum;
            DustNum                          = dustNum;
            ArenaChipNum                     = arenaChipNum;
            ReviewStoryConditionFlg          = reviewStoryConditionFlg;
            ReviewCardConditionFlg           = reviewCardConditionFlg;
            ReviewRankupConditionFlg         = reviewRankupConditionFlg;
            StoryInductionId                 = storyInductionId;
            RankMatchResultInductionId       = rankMatchResultInductionId;
            RegisteredDateTime               = registeredDateTime;
            LastFreeGachaExecutedDateTime    = lastFreeGachaExecutedDateTime;
            LastBattleDateTime               = lastBattleDateTime;
            TutorialCleared                  = tutorialCleared;
        }

        public uint ID { get; private set; }

        private GuardString _UserName = new GuardString();
        public string UserName {
            get { return _UserName; }
            private set { _UserName.Value = value; }
        }

        private GuardUint _TitleID = new GuardUint();
        public uint TitleID {
            get { return _TitleID; }
            private set { _TitleID.Value = value; }
        }

        private GuardUint _SakashoUserId = new GuardUint();
        public uint SakashoUserId {
            get { return _SakashoUserId; }
            private set { _SakashoUserId.Value = value; }
        }

        private GuardInt _CoinNum = new GuardInt();
        public int CoinNum {
            get { return _CoinNum; }
            private set { _CoinNum.Value = value; }
        }

        private GuardInt _DustNum = new GuardInt();
        public int DustNum {
            get { return _DustNum; }
            private set { _DustNum.Value = value; }
        }

        private GuardInt _ArenaChipNum = new GuardInt();
        public int ArenaChipNum {
            get { return _ArenaChipNum; }
            private set { _ArenaChipNum.Value = value; }
        }

        public bool ReviewStoryConditionFlg { get; private set; }

        public bool ReviewCardConditionFlg { get; private set; }

        public bool ReviewRankupConditionFlg { get; private set; }

        private GuardUint _StoryInductionId = new GuardUint();

        public uint StoryInductionId {
            get { return _StoryInductionId; }
            private set { _StoryInductionId.Value = value; }
        }

        private GuardUint _RankMatchResultInductionId = new GuardUint();

        public uint RankMatchResultInductionId {
            get { return _RankMatchResultInductionId; }
            private set { _RankMatchResultInductionId.Value = value; }
        }

        private GuardString _RegisteredDateTime = new GuardString();
        public string RegisteredDateTime {
            get { return _RegisteredDateTime; }
            private set { _RegisteredDateTime.Value = value; }
        }

        private GuardString _LastFreeGachaExecutedDateTime = new GuardString();
        public string LastFreeGachaExecutedDateTime {
            get { return _LastFreeGachaExecutedDateTime; }
            private set { _LastFreeGachaExecutedDateTime.Value = value; }
        }

        private GuardString _LastBattleDateTime = new GuardString();
        public string LastBattleDateTime {
            get { return _LastBattleDateTime; }
            private set { _LastBattleDateTime.Value = value; }
        }

        public bool TutorialCleared { get; private set; }

        public void SetUserName(string name)
        {
            UserName = name;
        }
        public void SetDustNum(int dustNum) {
            DustNum = dustNum;
        }

        public void SetCoinNum(int coinNum) {
            CoinNum = coinNum;
        }

        public void SetArenaChipNum(int arenaChipNum) {
            ArenaChipNum = arenaChipNum;
        }

        public void SetTitleId(uint titleId) {
            TitleID = titleId;
        }

        public void SetReviewStoryConditionFlg(bool reviewStoryConditionFlg) {
            ReviewStoryConditionFlg = reviewStoryConditionFlg;
        }

        public void SetReviewCardConditionFlg(bool reviewCardConditionFlg) {
            ReviewCardConditionFlg = reviewCardConditionFlg;
        }

        public void SetReviewRankupConditionFlg(bool reviewRankupConditionFlg) {
            ReviewRankupConditionFlg = reviewRankupConditionFlg;
        }

        public void SetStoryInductionId(uint inductionId) {
            StoryInductionId = inductionId;
        }

        public void SetRankMatchResultInductionId(uint inductionId) {
            RankMatchResultInductionId = inductionId;
        }

        public void SetLastFreeGachaExecutedDateTime( DateTime dateTime ) {
            // Saved as UTC text, which CanExecuteGacha reads back through DateTimeUtil.ParseToUTC.
            LastFreeGachaExecutedDateTime = dateTime.ToUniversalTime().ToString();
        }

        public void SetLastBattleDateTime(DateTime dateTime)
        {
            // Unlike the free gacha time, this is stored as given, without conversion to UTC.
            LastBattleDateTime = dateTime.ToString();
        }

        public bool CanExecuteGacha()
        {
            if ( string.IsNullOrEmpty( LastFreeGachaExecutedDateTime ) )
                return true;

            var last = DateTimeUtil.ParseToUTC( LastFreeGachaExecutedDateTime );
            var lastJSTTime = DateTimeUtil.ConvertFromUTCtoJST( last );

            var nowDt            = DateTimeUtil.UtcDateTime();
            var nowJSTTime = DateTimeUtil.ConvertFromUTCtoJST( nowDt );
            // A later run on a different calendar date is allowed, as in UserExecutedGachaModel.
            if ( nowJSTTime.Year != lastJSTTime.Year || nowJSTTime.Month != lastJSTTime.Month || nowJSTTime.Day != lastJSTTime.Day ) {
                if ( nowJSTTime > lastJSTTime ) {
                    return true;
                }
            }

            // Windows are laid out from this start in steps of _FREE_GACHA_INTERVAL_HOUR; when
            // start is at hour 0 they are 0–8, 8–16 and 16–24.
            var start = DateTimeUtil.StartDateTimeOfUnixTime( lastJSTTime );
            // Finds the first window whose end is later than the current hour, then allows the
            // gacha only if the last run lies outside it. Example: last run 09:30 and now 15:00
            // share window 8–16, so false; at 17:00 the window is 16–24 and the last run is not in
            // it, so true.
            for (int i = 1; i <= (int) Math.Ceiling((double) 24 / _FREE_GACHA_INTERVAL_HOUR); i++) {
                int lastHour    = start.AddHours(_FREE_GACHA_INTERVAL_HOUR * (i-1)).Hour;
                int currentHour = start.AddHours(_FREE_GACHA_INTERVAL_HOUR * i).Hour;
                // The last window ends at hour 0 of the next day, so 0 is read as 24 to keep the
                // comparison with the current hour working.
                if ( currentHour == 0 ) {
                    currentHour = 24;
                }
                if ( nowJSTTime.Hour < currentHour ) {
                    if ( lastHour <= lastJSTTime.Hour && lastJSTTime.Hour < currentHour ) {
                        return false;
                    }
                    return true;
                }
            }
            // Reached when no window end is later than the current hour.
            return false;
        }

        /// <summary>
        /// True while the JST-converted current time is earlier than registration plus timeSpan:
        /// registered at 10:00 with a three-day span gives true until 10:00 three days later.
        /// RegisteredDateTime is read with DateTime.Parse, so its text must be in a form that
        /// method accepts.
        /// </summary>
        public bool IsCurrentTimeWithinTimeSpanFromRegisteredDateTime(TimeSpan timeSpan)
        {
            var utcNow = DateTimeUtil.UtcDateTime();
            var jstNow = DateTimeUtil.ConvertFromUTCtoJST(utcNow);
            var registered = DateTime.Parse(RegisteredDateTime) + timeSpan;

            return jstNow.CompareTo(registered) < 0;
        }

        [Conditional("DEBUG")]
        [Conditional("DEBUG_MENU_ENABLED")]
        public void ResetFreeGacha()
        {
            // An empty value makes CanExecuteGacha return true at its first check.
            LastFreeGachaExecutedDateTime = string.Empty;
        }

        [Conditional("ENABLED_LOG")]
        void _Log(string format, params object[] args) {
        }
    }
}
