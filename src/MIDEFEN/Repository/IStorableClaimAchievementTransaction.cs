using System.Collections.Generic;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A transaction that also claims achievement prizes (by key) when it commits.
	/// </summary>
	public interface IStorableClaimAchievementTransaction : IStorableDaoTransaction
	{
		string[] AchievementKeys { get; }

		void Register(List<string> achievementKeys);
	}
}
