namespace Mana.Model.MasterData
{
    /// <summary>
    /// Deck a new player starts with: its cards, alliance, guardian and name.
    /// </summary>
    public class InitDeckModel
    {
        public InitDeckModel()
        {
        }

        public InitDeckModel(uint id, uint[] cardIds, uint allianceId, uint guardianId, string name)
        {
            ID = id;
            CardIds = cardIds;
            AllianceId = allianceId;
            GuardianId = guardianId;
            Name = name;
        }

        public uint ID { get; private set; }

        public uint[] CardIds { get; private set; }

        public uint AllianceId { get; private set; }

        public uint GuardianId { get; private set; }

        public string Name { get; private set; }
    }
}
