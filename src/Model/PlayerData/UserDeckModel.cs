/*
 * Holds one saved deck of a player: an id, a name, alliance and guardian ids, the card ids and the
 * last battle time, all set once by the constructor. Apart from ID, each value is kept in a
 * GuardProperty wrapper and handed back as a plain value through the wrapper's conversion.
 */
using System;
using System.Linq;
using GuardProperty;

namespace Mana.Model.PlayerData {
    public class UserDeckModel
    {
        public UserDeckModel() {}

        public UserDeckModel(uint id, string name, uint allianceId, uint guardianId, uint[] cardIds, string lastBattleDateTime)
        {
            ID = id;
            Name = name;
            AllianceId = allianceId;
            GuardianId = guardianId;
            // A null card list becomes an empty array, so the CardIds setter always has a sequence
            // to wrap.
            CardIds = cardIds ?? new uint[0];
            // A null or empty time becomes the text of a DateTime with zero ticks, so
            // LastBattleDateTime always holds some text after this constructor.
            LastBattleDateTime = string.IsNullOrEmpty(lastBattleDateTime) ? (new DateTime(0)).ToString() : lastBattleDateTime;
        }
        
        public uint ID { get; private set; }

        private GuardString _Name = new GuardString();
        public string Name
        {
            get { return _Name; }
            private set { _Name.Value = value; }
        }

        private GuardUint _AllianceId = new GuardUint();
        public uint AllianceId
        {
            get { return _AllianceId; }
            private set { _AllianceId.Value = value; }
        }

        private GuardUint _GuardianId = new GuardUint();
        public uint GuardianId
        {
            get { return _GuardianId; }
            private set { _GuardianId.Value = value; }
        }

        private GuardUint[] _CardIds;
        public uint[] CardIds
        {
            get
            {
                // A new array is built on each read, so changing the returned array leaves the
                // stored cards untouched.
                return _CardIds.Select(cardId => cardId.Value).ToArray();
            }
            private set
            {
                // Each id is wrapped in its own GuardUint.
                _CardIds = value.Select(cardId => new GuardUint(cardId)).ToArray();
            }
        }
        
        private GuardString _LastBattleDateTime = new GuardString();
        public string LastBattleDateTime
        {
            get { return _LastBattleDateTime; }
            private set { _LastBattleDateTime.Value = value; }
        }
    }
}
