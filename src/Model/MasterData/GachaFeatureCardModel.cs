namespace Mana.Model.MasterData
{
    /// <summary>
    /// Card featured in a gacha: the gacha, the card, its order and a comment.
    /// </summary>
    public class GachaFeatureCardModel
    {
        public GachaFeatureCardModel()
        {
        }

        public GachaFeatureCardModel(uint id, uint gachaId, uint cardId, uint dispOrder, string comment)
        {
            ID = id;
            GachaId = gachaId;
            CardId = cardId;
            DispOrder = dispOrder;
            Comment = comment;
        }

        public uint ID { get; private set; }

        public uint GachaId { get; private set; }

        public uint CardId { get; private set; }

        public uint DispOrder { get; private set; }

        public string Comment { get; private set; }
    }
}
