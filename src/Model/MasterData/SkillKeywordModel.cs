namespace Mana.Model.MasterData
{
    /// <summary>
    /// Skill keyword row: the key that skill descriptions refer to, and its name and description
    /// (format strings that the description's arguments fill in).
    /// </summary>
    public class SkillKeywordModel
    {
        public SkillKeywordModel()
        {
        }

        public SkillKeywordModel(uint id, string key, string name, string description)
        {
            ID = id;
            Key = key;
            Name = name;
            Description = description;
        }

        public uint ID { get; private set; }

        public string Key { get; private set; }

        public string Name { get; private set; }

        public string Description { get; private set; }
    }
}
