namespace Mana.Model.MasterData
{
    /// <summary>
    /// Loading tips row: whether it is shown, its title and its content.
    /// </summary>
    public class TipsModel
    {
        public TipsModel()
        {
        }

        public TipsModel(uint id, bool isAvailable, string tipsTitle, string tipsContent)
        {
            ID = id;
            IsAvailable = isAvailable;
            TipsTitle = tipsTitle;
            TipsContent = tipsContent;
        }

        public uint ID { get; private set; }

        public bool IsAvailable { get; private set; }

        public string TipsTitle { get; private set; }

        public string TipsContent { get; private set; }
    }
}
