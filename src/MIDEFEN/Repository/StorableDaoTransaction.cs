using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UniRx;

namespace MIDEFEN.Repository
{
	/// <summary>
	/// Saves the registered entries to the player data on the server, one record per entry under its table
	/// (the DAO whose class name is the entry's less "Entry"); an entry removed from its table is removed there.
	/// </summary>
	public class StorableDaoTransaction : StorableDaoTransactionBase, IStorableDaoTransaction
	{
		private readonly List<DaoEntry> _entries = new List<DaoEntry>();

		public StorableDaoTransaction()
		{
		}

		/// <summary>
		/// Forgets the registered entries.
		/// </summary>
		protected void Clear()
		{
			_entries.Clear();
		}

		public void Register(DaoEntry entry)
		{
			if (!_entries.Contains(entry))
			{
				_entries.Add(entry);
			}
		}

		/// <summary>
		/// The changes as table name to record key to record (null for a removed record).
		/// </summary>
		public IDictionary CreateSaveData()
		{
			var data = new Dictionary<string, object>();
			foreach (var entry in _entries)
			{
				var entryTypeName = entry.GetType().FullName;
				var daoTypeName = entryTypeName.EndsWith("Entry") ? entryTypeName.Substring(0, entryTypeName.Length - "Entry".Length) : entryTypeName;
				var tableName = daoTypeName.Substring(daoTypeName.LastIndexOf('.') + 1) + TransactionSetting.PlayerClassPrefix;
				object records;
				if (!data.TryGetValue(tableName, out records))
				{
					records = new Dictionary<string, object>();
					data[tableName] = records;
				}
				((Dictionary<string, object>)records)[entry.DictionaryKey] = PlayerDaoRemovals.IsRemoved(entry) ? null : entry.ToDict();
			}
			return data;
		}

		/// <summary>
		/// Sends the registered changes and forgets them; with UseSakasho off, answers at once; refused when IsBlock.
		/// </summary>
		public virtual IObservable<SakashoSavePlayerData.Result> Commit()
		{
			if (IsBlock)
			{
				// The server answers a blocked player as blacklisted.
				return Observable.Throw<SakashoSavePlayerData.Result>(new SakashoException(new SakashoError(SakashoErrorId.FATAL_TRANSACTION_API_INVALID_AUTHENTICATIONINFO_BY_BLACKLIST)));
			}
			var data = CreateSaveData();
			_entries.Clear();
			if (!TransactionSetting.UseSakasho)
			{
				return Observable.Return(new SakashoSavePlayerData.Result());
			}
			var api = new SakashoSavePlayerData(data);
			return api.EnqueueOrStart();
		}
	}
}
