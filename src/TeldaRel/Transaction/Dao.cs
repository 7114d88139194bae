using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A table of rows keyed by DictionaryKey. Its dictionary form maps each key to the row's own dictionary.
	/// </summary>
	public abstract class Dao
	{
		protected Dictionary<string, DaoEntry> entryDict = new Dictionary<string, DaoEntry>();

		/// <summary>
		/// The loaded table of type T, or null before it is loaded.
		/// </summary>
		public static T GetInstance<T>() where T : Dao
		{
			return HeapManager.Get(typeof(T).FullName) as T;
		}

		public DaoEntry GetEntry(string key)
		{
			DaoEntry entry;
			return entryDict.TryGetValue(key, out entry) ? entry : null;
		}

		public List<T> Entries<T>() where T : DaoEntry
		{
			return entryDict.Values.Cast<T>().ToList();
		}

		public T GetFirstMatchedEntry<T>(System.Predicate<T> predicate) where T : DaoEntry
		{
			return entryDict.Values.Cast<T>().FirstOrDefault(entry => predicate(entry));
		}

		public List<T> GetAllMatchedEntry<T>(System.Predicate<T> predicate) where T : DaoEntry
		{
			return entryDict.Values.Cast<T>().Where(entry => predicate(entry)).ToList();
		}

		public virtual IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			foreach (var pair in entryDict)
			{
				dict[pair.Key] = pair.Value.ToDict();
			}
			return dict;
		}

		public abstract Dao CloneRaw();
	}
}
