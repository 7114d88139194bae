namespace Mana.Model.MasterData
{
    /// <summary>
    /// Player title row: whether it is unlocked from the start, and its name.
    /// </summary>
    public class TitleModel
    {
        public TitleModel()
        {
        }

        public TitleModel(uint id, bool isInitialUnlocked, string name)
        {
            ID = id;
            IsInitialUnlocked = isInitialUnlocked;
            Name = name;
        }

        public uint ID { get; private set; }

        public bool IsInitialUnlocked { get; private set; }

        public string Name { get; private set; }
    }
}
