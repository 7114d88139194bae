/*
 * Holds the three candidate card ids offered for one arena pick, each in its own property and set
 * once through the constructor.
 */
namespace Mana.Model.PlayerData
{
	// アリーナで選択候補のカード
	public class UserArenaPickCardModel
	{
		public UserArenaPickCardModel()
		{
		}

		public UserArenaPickCardModel(uint id, uint cardId1, uint cardId2, uint cardId3)
		{
			ID = id;
			CardId1 = cardId1;
			CardId2 = cardId2;
			CardId3 = cardId3;
		}

		public uint ID { get; private set; }

		public uint CardId1 { get; private set; }

		public uint CardId2 { get; private set; }

		public uint CardId3 { get; private set; }
	}
}
