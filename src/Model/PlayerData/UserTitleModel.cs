/*
 * Pairs a user's owned-title record ID with the title ID; both are fixed at construction.
 */
namespace Mana.Model.PlayerData
{
	// ユーザー保持中の称号を扱うクラス
	public class UserTitleModel
	{
		public UserTitleModel()
		{
		}

		public UserTitleModel(uint id, uint titleId)
		{
			ID = id;
			TitleId = titleId;
		}

		public uint ID { get; private set; }

		public uint TitleId { get; private set; }
	}
}
