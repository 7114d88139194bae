/*
 * Holds the event name and description strings that EventMatchModel also carries, under a uint ID.
 * The parameterless constructor leaves both strings null.
 */
using UniRx;
using Mana.Model.EventMatch;

namespace Mana.Model.MasterData
{
    public class EventMatchTextModel
    {
        public EventMatchTextModel()
        {
        }

        public EventMatchTextModel(uint id, string eventName, string description)
        {
            ID = id;
            EventName = eventName;
            Description = description;
        }

        public uint ID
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
