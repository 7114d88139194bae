namespace Mana.Model.MasterData
{
    /// <summary>
    /// Card a new player starts with, and how many.
    /// </summary>
    public class InitCardPossessionModel
    {
        public InitCardPossessionModel()
        {
        }

        public InitCardPossessionModel(uint id, uint cardId, int num)
        {
            ID = id;
            CardId = cardId;
            Num = num;
        }

        public uint ID { get; private set; }

        public uint CardId { get; private set; }

        public int Num { get; private set; }
    }
}
