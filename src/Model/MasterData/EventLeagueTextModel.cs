/*
 * Holds league name, description and rule text under a uint ID, the same three strings
 * EventLeagueModel carries alongside its schedule. Only the four-argument constructor sets them.
 */
using UniRx;

namespace Mana.Model.MasterData
{
    public class EventLeagueTextModel
    {
        public EventLeagueTextModel()
        {
        }

        public EventLeagueTextModel(uint id, string leagueName, string description, string rule)
        {
            ID = id;
            LeagueName = leagueName;
            Description = description;
            Rule = rule;
        }

        public uint ID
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
    }
}
