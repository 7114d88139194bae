/*
 * Gives read access to initial deck name rows stored in a FlatBuffers buffer, converting each row
 * into an entry with an ID and a name. An ID-to-index dictionary built on the first lookup serves
 * GetEntry, GetEntries and Exists. The Entries array is converted in full on first access; it
 * serves the list methods and lets GetEntry return already converted entries.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	public class InitDeckTextMaster : MIDEFEN.Repository.IFlatbuffersDao<InitDeckTextMasterEntry, uint>
	{
		
	
		/// <summary>
		/// Row ID to vector index; built lazily, and if rows repeat an ID the last one's index is
		/// kept.
		/// </summary>
		private System.Collections.Generic.Dictionary<uint, int> identityDict;
		private Mana.Dao.MasterData.InitDeckTextMasterRaw master;
		private Mana.Dao.MasterData.InitDeckTextMasterEntry[] entries;
	
		public InitDeckTextMaster(byte[] buffer)
		{
			// Only the root table is located here; rows are decoded when a lookup or Entries needs
			// them.
			this.master = Mana.Dao.MasterData.InitDeckTextMasterRaw.GetRootAsInitDeckTextMasterRaw(new FlatBuffers.ByteBuffer (buffer));
		}
	
		private System.Collections.Generic.Dictionary<uint, int> IdentityDict()
		{
			if (identityDict == null) {
				identityDict = CreateIdentityDictionary (master);
			}
			return identityDict;
		}
	
		private System.Collections.Generic.Dictionary<uint, int> CreateIdentityDictionary(Mana.Dao.MasterData.InitDeckTextMasterRaw source)
		{
			var result = new System.Collections.Generic.Dictionary<uint, int>();
			var data = new Mana.Dao.MasterData.InitDeckTextMasterRawEntry();
			for (int i = 0; i < source.EntriesLength; i++) {
				// The scratch raw entry is reused for each row since only its ID is read.
				result [source.GetEntries (data, i).ID] = i;
			}
			return result;
		}
	
		/// <summary>
		/// GetEntry by id
		/// </summary>
		/// <returns>InitDeckTextMasterEntry.</returns>
		public Mana.Dao.MasterData.InitDeckTextMasterEntry GetEntry (uint id)
		{
			int index;
			if (!IdentityDict ().TryGetValue (id, out index)) {
				return null;
			} else if (entries != null && entries [index] != null) {
				return entries [index];
			} else {
				return Mana.Dao.MasterData.InitDeckTextMasterEntry.Create (master.GetEntries (index));
			}
		}
	
		/// <summary>
		/// GetEntries by id
		/// </summary>
		/// <returns>System.Collections.Generic.IList<InitDeckTextMasterEntry>.</returns>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InitDeckTextMasterEntry> GetEntries (uint[] ids)
		{
			var result = new System.Collections.Generic.List<Mana.Dao.MasterData.InitDeckTextMasterEntry> ();
			// IDs with no row are skipped, so for ids [1, 99, 1] where only 1 exists the result
			// holds the entry for 1 twice.
			for (int i = 0; i < ids.Length; i++) {
				var entry = GetEntry(ids[i]);
				if (entry != null) {
					result.Add(entry);
				}
			}
			return result;
		}
	
		/// <summary>
		/// Gets all entries.
		/// </summary>
		/// <returns>System.Collections.Generic.IList<InitDeckTextMasterEntry>.</returns>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InitDeckTextMasterEntry> GetAllEntries ()
		{
			return Entries.ToList ();
		}
	
		/// <summary>
		/// Gets the matching entries.
		/// </summary>
		/// <returns>System.Collections.Generic.IList<InitDeckTextMasterEntry>.</returns>
		/// <param name="predicate">Predicate.</param>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InitDeckTextMasterEntry> GetAllMatchedEntries (System.Predicate<Mana.Dao.MasterData.InitDeckTextMasterEntry> predicate)
		{
			return Entries.Where (entry => predicate(entry)).ToList ();
		}
		
		public bool Exists (uint id)
		{
			return (IdentityDict().ContainsKey(id));
		}
	
		public Mana.Dao.MasterData.InitDeckTextMasterRaw Raw {
			get {
				return master;
			}
		}
		public Mana.Dao.MasterData.InitDeckTextMasterEntry[] Entries {
			get { 
				if (entries == null) {
					// Every row is converted on the first read and the same array is returned
					// afterwards, so changes made to its elements are seen by later GetEntry
					// calls.
					entries = new Mana.Dao.MasterData.InitDeckTextMasterEntry[master.EntriesLength];
					for (int i = 0; i < master.EntriesLength; i++) {
						entries [i] = Mana.Dao.MasterData.InitDeckTextMasterEntry.Create (master.GetEntries (i));
					}
				}
				return entries; 
			}
		}
	}
	
	public class InitDeckTextMasterEntry : TeldaRel.Transaction.IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
	{
		public InitDeckTextMasterEntry ()
		{
		}
		public string IDAsString { get { return ID.ToString(); } }
	
		public uint ID {
			get;
			set;
		}
		public string Name {
			get;
			set;
		}
		
		
		public static Mana.Dao.MasterData.InitDeckTextMasterEntry Create (Mana.Dao.MasterData.InitDeckTextMasterRawEntry source)
		{
			// Copies the ID and name as read from the raw row; a null name stays null.
			return new Mana.Dao.MasterData.InitDeckTextMasterEntry {
				ID = source.ID,
				Name = source.Name,
			};
				
		}	
	}
}
#pragma warning restore 1591
