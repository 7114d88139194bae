namespace Mana.Model.PlayerData
{
	// カード所持数
	public class UserCardPossessionModel
	{
		public UserCardPossessionModel()
		{
		}

		public UserCardPossessionModel(uint id, uint cardId, int num)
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
