using System.Collections.Generic;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// A transaction that also claims achievement prizes: on Commit the prizes are claimed and the changed player
	/// data saved in one call (without keys it commits as a plain transaction).
	/// </summary>
	public class StorableClaimAchievementTransaction : StorableDaoTransaction, IStorableClaimAchievementTransaction
	{
		private readonly List<string> _achievementKeys = new List<string>();

		public string[] AchievementKeys
		{
			get { return _achievementKeys.ToArray(); }
		}

		public void Register(List<string> achievementKeys)
		{
			_achievementKeys.AddRange(achievementKeys);
		}

		public override IObservable<SakashoSavePlayerData.Result> Commit()
		{
			if (_achievementKeys.Count == 0 || !TransactionSetting.UseSakasho || IsBlock)
			{
				return base.Commit();
			}
			var data = CreateSaveData();
			Clear();
			var keys = _achievementKeys.ToArray();
			_achievementKeys.Clear();
			return new SakashoClaimAchievementPrizesAndSave(keys, data).EnqueueOrStart();
		}
	}
}
