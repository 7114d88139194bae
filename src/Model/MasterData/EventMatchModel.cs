/*
 * Holds an event match record: background IDs for battle and landing, an EnabledBonusStar flag, a
 * DisableCPUMatch flag, the event match type, and a name and description. All values come from the
 * constructor, and nothing is derived from them.
 */
using UniRx;
using Mana.Model.EventMatch;

namespace Mana.Model.MasterData
{
    public class EventMatchModel
    {
        public EventMatchModel()
        {
        }

        /// <summary>
        /// Flags and IDs are stored unchanged. The two flags are independent, so both can be true
        /// at once.
        /// </summary>
        public EventMatchModel(uint id, uint battleBGID, uint landingBGID, bool enabledBonusStar, bool disableCPUMatch, EventMatchType eventMatchType, string eventName, string description)
        {
            ID = id;
            BattleBGID = battleBGID;
            LandingBGID = landingBGID;
            EnabledBonusStar = enabledBonusStar;
            DisableCPUMatch = disableCPUMatch;
            EventMatchType = eventMatchType;
            EventName = eventName;
            Description = description;
        }

        public uint ID
        {
            get;
            private set;
        }

        public uint BattleBGID
        {
            get;
            private set;
        }

        public uint LandingBGID
        {
            get;
            private set;
        }

        public bool EnabledBonusStar
        {
            get;
            private set;
        }

        public bool DisableCPUMatch
        {
            get;
            private set;
        }

        public EventMatchType EventMatchType
        {
            get;
            private set;
        }

        public string EventName
        {
            get;
            private set;
        }

        public string Description
        {
            get;
            private set;
        }
    }
}
