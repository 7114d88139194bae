using System.Collections.Generic;
using TeldaRel.Transaction;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A player data transaction that also claims achievement prizes: the keys registered are claimed on the
	/// server in the same Commit that saves the entries.
	/// </summary>
	public interface IStorableClaimAchievementTransaction : IStorableDaoTransaction
	{
		/// <summary>
		/// The achievement keys registered so far (empty before any).
		/// </summary>
		string[] AchievementKeys { get; }

		/// <summary>
		/// Adds achievement keys to claim on Commit.
		/// </summary>
		void Register(List<string> achievementKeys);

		new IObservable<SakashoClaimAchievementPrizesAndSave.Result> Commit();
	}
}
