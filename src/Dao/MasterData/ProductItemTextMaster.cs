/*
 * A Unity asset that holds a serialized array of text entries and answers lookups by ID through a
 * dictionary built on first use.
 */
using MIDEFEN.Repository;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mana.Dao.MasterData
{
	public class ProductItemTextMaster : ScriptableObject, IScriptableDao<ProductItemTextMasterEntry, uint>
	{
		[SerializeField]
		private ProductItemTextMasterEntry[] entries;

		private Dictionary<uint, ProductItemTextMasterEntry> inverseDict;

		public ProductItemTextMasterEntry GetEntry(uint id)
		{
			if (this.inverseDict == null)
			{
				// The dictionary is built only on the first GetEntry, so replacing Entries
				// afterwards does not rebuild it, and ToDictionary throws on duplicate IDs.
				this.inverseDict = this.Entries.ToDictionary((ProductItemTextMasterEntry e) => e.ID, (ProductItemTextMasterEntry e) => e);
			}
			ProductItemTextMasterEntry productItemTextMasterEntry = null;
			this.inverseDict.TryGetValue(id, out productItemTextMasterEntry);
			return productItemTextMasterEntry;
		}

		public ProductItemTextMasterEntry[] Entries
		{
			get
			{
				return this.entries;
			}
			set
			{
				this.entries = value;
			}
		}
	}
}
