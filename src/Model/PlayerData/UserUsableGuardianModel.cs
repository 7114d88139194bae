/*
 * One guardian the user can use, with a flag for whether its unlock animation was watched; the
 * guardian ID sits in a guard wrapper, and only the flag can change after construction.
 */
namespace Mana.Model.PlayerData
{
	// ゲーム内で使用可能なガーディアン情報
	public class UserUsableGuardianModel
	{
		private GuardProperty.GuardUint _GuardianId = new GuardProperty.GuardUint();

		public UserUsableGuardianModel()
		{
		}

		public UserUsableGuardianModel(uint id, uint guardianId, bool isWatchedUnlockedAnimation)
		{
			ID = id;
			GuardianId = guardianId;
			IsWatchedUnlockedAnimation = isWatchedUnlockedAnimation;
		}

		public uint ID { get; private set; }

		public uint GuardianId
		{
			get { return _GuardianId; }
			private set { _GuardianId.Value = value; }
		}

		// 入手した時のガーディアンアンロックアニメーションを見たか
		public bool IsWatchedUnlockedAnimation { get; private set; }

		public void SetIsWatchedUnlockedAnimation(bool isWatched)
		{
			IsWatchedUnlockedAnimation = isWatched;
		}
	}
}
