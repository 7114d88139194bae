using TeldaRel.Transaction;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Collects the player data entries that a piece of game logic changed, inserted or removed, and saves
	/// them together on Commit.
	/// </summary>
	public interface IStorableDaoTransaction
	{
		/// <summary>
		/// Adds a changed entry (an entry removed from its table is saved as removed).
		/// </summary>
		void Register(DaoEntry entry);

		IObservable<SakashoSavePlayerData.Result> Commit();
	}
}
