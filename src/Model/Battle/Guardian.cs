using Mana.Model.Battle.Skill;
using Mana.Model.MasterData;
using Mana.Model.PlayerData;

namespace Mana.Model.Battle
{
	/// <summary>
	/// A guardian as a user has it: its master data, its guardian power skill and, when the user
	/// may use it, the user's record of it (null when it is not usable yet).
	/// </summary>
	public class Guardian
	{
		private UserUsableGuardianModel _userUsableGuardianModel;

		public Guardian(GuardianModel guardianModel, BattleSkill skill, UserUsableGuardianModel userUsableGuardianModel)
		{
			GuardianModel = guardianModel;
			Skill = skill;
			_userUsableGuardianModel = userUsableGuardianModel;
		}

		public GuardianModel GuardianModel { get; private set; }

		/// <summary>
		/// ガーディアンパワー
		/// </summary>
		public BattleSkill Skill { get; private set; }

		public uint ID
		{
			get { return GuardianModel.ID; }
		}

		public bool IsUsable
		{
			get { return _userUsableGuardianModel != null; }
		}

		public bool IsWatchedUnlockedAnimation
		{
			get { return _userUsableGuardianModel != null && _userUsableGuardianModel.IsWatchedUnlockedAnimation; }
		}

		public void SetIsWatchedUnlockedAnimation(bool isWatched)
		{
			if (_userUsableGuardianModel != null)
			{
				_userUsableGuardianModel.SetIsWatchedUnlockedAnimation(isWatched);
			}
		}
	}
}
