using System.Collections.Generic;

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

		public static void Remove(string key)
		{
			heap.Remove(key);
		}
	}
}
