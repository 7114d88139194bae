using System.Collections;
using System.Collections.Generic;

namespace TeldaRel.Transaction
{
	/// <summary>
	/// A row of a dictionary table: read from a dictionary by Init and written back by ToDict.
	/// </summary>
	public abstract class DaoEntry : IDaoEntry
	{
		protected DaoEntry()
		{
		}

		protected DaoEntry(IDictionary dict)
		{
			Init(dict);
		}

		public uint ID { get; set; }

		public string IDAsString { get { return ID.ToString(); } }

		/// <summary>
		/// The key of this row in its table.
		/// </summary>
		public virtual string DictionaryKey { get { return IDAsString; } }

		/// <summary>
		/// Whether the row changed since it was last saved; HeapManager.UpdateDirtyDao saves such rows.
		/// </summary>
		public bool IsDirty { get; set; }

		public void SetDirty()
		{
			IsDirty = true;
		}

		public virtual void Init(IDictionary dict)
		{
			ID = uint.Parse(dict["ID"].ToString());
		}

		public virtual IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			dict["ID"] = (long)ID;
			return dict;
		}

		public virtual DaoEntry Clone()
		{
			var clone = (DaoEntry)System.Activator.CreateInstance(GetType());
			clone.Init(ToDict());
			return clone;
		}
	}
}
