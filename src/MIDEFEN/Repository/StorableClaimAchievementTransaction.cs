using System.Collections.Generic;
using System.Linq;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Saves the registered entries and claims the registered achievement keys in one request; with no key
	/// registered it still goes through the claim request, which then only saves.
	/// </summary>
	public class StorableClaimAchievementTransaction : IStorableClaimAchievementTransaction
	{
		private StorableDaoTransaction _entries = new StorableDaoTransaction();
		private readonly List<string> _achievementKeys = new List<string>();

		public StorableClaimAchievementTransaction()
		{
		}

		public string[] AchievementKeys
		{
			get { return _achievementKeys.ToArray(); }
		}

		public int RegisteredCount
		{
			get { return _entries.RegisteredCount; }
		}

		public void Register(DaoEntry entry)
		{
			_entries.Register(entry);
		}

		public void Register(List<string> achievementKeys)
		{
			foreach (var key in achievementKeys)
			{
				if (!_achievementKeys.Contains(key))
				{
					_achievementKeys.Add(key);
				}
			}
		}

		/// <summary>
		/// Sends the entries and keys and forgets them; with UseSakasho off, answers at once.
		/// </summary>
		public IObservable<SakashoClaimAchievementPrizesAndSave.Result> Commit()
		{
			var data = _entries.CreateSaveData();
			var keys = _achievementKeys.ToArray();
			_entries = new StorableDaoTransaction();
			_achievementKeys.Clear();
			if (!TransactionSetting.UseSakasho)
			{
				var result = new SakashoClaimAchievementPrizesAndSave.Result();
				result.ClaimedKeys.AddRange(keys);
				return Observable.Return(result);
			}
			return new SakashoClaimAchievementPrizesAndSave(keys, data).EnqueueOrStart();
		}

		IObservable<SakashoSavePlayerData.Result> IStorableDaoTransaction.Commit()
		{
			return Commit().Select(result => new SakashoSavePlayerData.Result { PlayerId = result.PlayerId });
		}
	}
}
