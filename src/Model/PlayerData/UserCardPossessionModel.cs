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

		/// <summary>
		/// A new possession (ID 0 until it is stored).
		/// </summary>
		public UserCardPossessionModel(uint cardId, int num)
			: this(0, cardId, num)
		{
		}

		public uint ID { get; private set; }

		public uint CardId { get; private set; }

		public int Num { get; private set; }

		public void AddCardNum(int num)
		{
			Num += num;
		}

		/// <summary>
		/// Fewer than none is refused.
		/// </summary>
		public void RemoveCard(int num)
		{
			if (num > Num)
			{
				throw new System.InvalidOperationException("所持数より多くのカードは減らせません: " + CardId);
			}
			Num -= num;
		}
	}
}
