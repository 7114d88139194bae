/*
 * Gives read access to a FlatBuffers table of card tribe texts held in one byte array. The
 * constructor only wraps the buffer. Entry objects are made on demand, either all at once through
 * Entries, which caches them, or one at a time through GetEntry. Lookups by ID go through a lazily
 * built map from ID to row index, so the first GetEntry, GetEntries or Exists call scans every row
 * once.
 */
namespace Mana.Dao.MasterData
{
	public class CardTribeTextMaster : MIDEFEN.Repository.IFlatbuffersDao<CardTribeTextMasterEntry, uint>
	{
		/// <summary>
		/// Maps an entry ID to its row position; it stays null until IdentityDict first runs.
		/// </summary>
		private System.Collections.Generic.Dictionary<uint, int> identityDict;
		private CardTribeTextMasterRaw master;
		/// <summary>
		/// Filled only by the Entries getter; GetEntry reuses it once it exists.
		/// </summary>
		private CardTribeTextMasterEntry[] entries;
		public CardTribeTextMaster(byte[] buffer)
		{
		this.master = CardTribeTextMasterRaw.GetRootAsCardTribeTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
		}
		private System.Collections.Generic.Dictionary<uint, int> IdentityDict()
		{
		if (this.identityDict == null)
		{
		this.identityDict = this.CreateIdentityDictionary(master);
		}
		return this.identityDict;
		}
		public CardTribeTextMasterRaw Raw
		{
		get
		{
		return master;
		}
		}
		public CardTribeTextMasterEntry[] Entries
		{
		get
		{
		if (this.entries == null)
		{
		this.entries = new CardTribeTextMasterEntry[master.EntriesLength];
		for (int i = 0; i < master.EntriesLength; i++)
		{
		this.entries[i] = CardTribeTextMasterEntry.Create(master.GetEntries(i));
		}
		}
		return this.entries;
		}
		}
		private System.Collections.Generic.Dictionary<uint, int> CreateIdentityDictionary(CardTribeTextMasterRaw source)
		{
		System.Collections.Generic.Dictionary<uint,int> dict = new System.Collections.Generic.Dictionary<uint, int>();
		// One row object is reused for every read in the loop instead of allocating one per row.
		CardTribeTextMasterRawEntry tempValue = new CardTribeTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; i++)
		{
		// A repeated ID keeps its last row: IDs 5, 7, 5 give {5: 2, 7: 1}.
		dict[source.GetEntries(tempValue, i).ID] = i;
		}
		return dict;
		}
		public CardTribeTextMasterEntry GetEntry(uint id)
		{
		int index;
		if (!this.IdentityDict().TryGetValue(id, out index))
		{
		return null;
		}
		// Until Entries has been read, every call builds a fresh entry, so two lookups of the same
		// ID return different objects.
		if (this.entries != null && this.entries[index] != null)
		{
		return this.entries[index];
		}
		else
		{
		return CardTribeTextMasterEntry.Create(this.master.GetEntries(index));
		}
		}
		public System.Collections.Generic.IList<CardTribeTextMasterEntry> GetEntries(uint[] ids)
		{
		System.Collections.Generic.List<CardTribeTextMasterEntry> list = new System.Collections.Generic.List<CardTribeTextMasterEntry>();
		for (int i = 0; i < ids.Length; i++)
		{
		CardTribeTextMasterEntry entry = this.GetEntry(ids[i]);
		if (entry != null)
		{
		list.Add(entry);
		}
		}
		return list;
		}
		public System.Collections.Generic.IList<CardTribeTextMasterEntry> GetAllEntries()
		{
		// Returns a new list on each call, though its elements are the cached entries.
		return System.Linq.Enumerable.ToList<CardTribeTextMasterEntry>(this.Entries);
		}
		public System.Collections.Generic.IList<CardTribeTextMasterEntry> GetAllMatchedEntries(System.Predicate<CardTribeTextMasterEntry> predicate)
		{
		return System.Linq.Enumerable.ToList<CardTribeTextMasterEntry>(System.Linq.Enumerable.Where<CardTribeTextMasterEntry>(this.Entries, entry => predicate(entry) ));
		}
		public bool Exists(uint id)
		{
		return this.IdentityDict().ContainsKey(id);
		}
	}
}
