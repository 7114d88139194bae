using System.Collections;
using System.Linq;
using MIDEFEN.Domain.TransactionObject;
using UniRx;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Loading the player's data tables from the server into the heap.
	/// </summary>
	public static partial class HeapManager
	{
		/// <summary>
		/// Reads the named player data (table class name + PlayerClassPrefix) of the logged-in player and puts
		/// each table in the heap; a table the server holds nothing of is put empty.
		/// </summary>
		public static IObservable<Unit> CreateLoadPlayerDataJob(string[] keys, string label)
		{
			var api = new SakashoGetPlayerData(new int[] { (int)SakashoLoginSetting.PlayerId }, keys);
			return api.EnqueueOrStart().Select(response =>
			{
				System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>> playerData;
				response.PlayerDataDict.TryGetValue((int)SakashoLoginSetting.PlayerId, out playerData);
				foreach (var fullName in TransactionSetting.PlayerClassFullNames)
				{
					var key = fullName.Substring(fullName.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix;
					if (!keys.Contains(key))
					{
						continue;
					}
					System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> records = null;
					if (playerData != null)
					{
						playerData.TryGetValue(key, out records);
					}
					var type = typeof(HeapManager).Assembly.GetType(fullName, true);
					IList list = records != null ? (IList)records : new System.Collections.Generic.List<object>();
					Put((Dao)System.Activator.CreateInstance(type, new object[] { list }));
				}
				return Unit.Default;
			});
		}
	}
}
