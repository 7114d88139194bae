using System;
using Mana.Model.Purchase;
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace Mana.Service.Purchase
{
	/// <summary>
	/// The player's age zone for store purchases: read from the server once and kept until a birthday is stored and
	/// the zone read again.
	/// </summary>
	public class AgeZoneService
	{
		private static PlayerAgeZone s_ageZone;

		/// <summary>
		/// Forgets the zone read (a new game session reads it again).
		/// </summary>
		public static void ResetProcessCache()
		{
			s_ageZone = null;
		}

		/// <summary>
		/// Calls back with the zone: at once when read before, else once the server answers.
		/// </summary>
		public void GetPlayerAgeZone(Action<PlayerAgeZone> callback)
		{
			if (s_ageZone != null)
			{
				callback(s_ageZone);
				return;
			}
			_Load().Subscribe(callback);
		}

		/// <summary>
		/// Reads the zone from the server again.
		/// </summary>
		public void LoadPlayerAgeZone()
		{
			_Load().Subscribe(_ => { });
		}

		/// <summary>
		/// Stores the birthday on the server, then calls back.
		/// </summary>
		public void StoreBirthday(int year, int month, Action callback)
		{
			Observable.Defer(() => new SakashoSetBirthday(year, month).EnqueueOrStart())
				.Subscribe(_ =>
				{
					s_ageZone = null;
					callback();
				});
		}

		private IObservable<PlayerAgeZone> _Load()
		{
			return Observable.Defer(() => new SakashoGetAgeZone().EnqueueOrStart())
				.Select(result =>
				{
					s_ageZone = result.AgeZone;
					return result.AgeZone;
				});
		}
	}
}
