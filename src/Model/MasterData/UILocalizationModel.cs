namespace Mana.Model.MasterData
{
    /// <summary>
    /// UI text row: the key the screens look up and its localized value.
    /// </summary>
    public class UILocalizationModel
    {
        public UILocalizationModel()
        {
        }

        public UILocalizationModel(uint id, string key, string value)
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
