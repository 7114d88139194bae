/*
 * Alliance text record with the same ID, name, sub-name, ruby name and description fields but no
 * type cast. The parameterless constructor leaves the strings null and the ID zero.
 */
namespace Mana.Model.MasterData
{
    public class AllianceTextModel
    {
        public AllianceTextModel()
        { }

        public AllianceTextModel(uint id, string name, string subName, string rubyName, string description)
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
    }
}
