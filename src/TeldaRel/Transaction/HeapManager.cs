using System.Collections.Generic;
using System.Linq;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// Holds the loaded tables, each under its type's full name.
	/// </summary>
	public static partial class HeapManager
	{
		private static readonly Dictionary<string, Dao> heap = new Dictionary<string, Dao>();

		public static Dao Get(string key)
		{
			Dao dao;
			return heap.TryGetValue(key, out dao) ? dao : null;
		}

		public static void Put(Dao dao)
		{
			heap[dao.GetType().FullName] = dao;
		}

		/// <summary>
		/// Saves the rows marked dirty in every loaded table, in one transaction, and clears their marks.
		/// </summary>
		public static IObservable<SakashoSavePlayerData.Result> UpdateDirtyDao()
		{
			var tx = new MIDEFEN.Repository.StorableDaoTransaction();
			foreach (var dao in heap.Values)
			{
				foreach (var entry in dao.Entries<DaoEntry>().Where(entry => entry.IsDirty))
				{
					entry.IsDirty = false;
					tx.Register(entry);
				}
			}
			return tx.Commit();
		}

		public static void Remove(string key)
		{
			heap.Remove(key);
		}
	}
}
