namespace Mana.Model.MasterData
{
    /// <summary>
    /// Key/value row of assorted settings; the value is kept as text.
    /// </summary>
    public class VariousModel
    {
        public VariousModel()
        {
        }

        public VariousModel(uint id, string key, string value)
        {
            ID = id;
            Key = key;
            Value = value;
        }

        public uint ID { get; private set; }

        public string Key { get; private set; }

        public string Value { get; private set; }
    }
}
