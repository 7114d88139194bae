/*
 * Master data record for an alliance with ID, names and description, set once by the constructor.
 * AllianceType is a direct cast of the ID, so ID 3 gives enum value 3 whether or not such a member
 * is defined.
 */
using Mana.Model.Card;

namespace Mana.Model.MasterData
{
    public class AllianceModel
    {
        public AllianceModel()
        { }

        public AllianceModel(uint id, string name, string subName, string rubyName, string description)
        {
            ID = id;
            Name = name;
            SubName = subName;
            RubyName = rubyName;
            Description = description;
        }

        public uint ID { get; private set; }
        public string Name { get; private set; }
        public string SubName { get; private set; }
        public string RubyName { get; private set; }
        public string Description { get; private set; }

        public AllianceType AllianceType
        {
            get { return (AllianceType)ID; }
        }
    }
}
