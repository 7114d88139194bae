/*
 * Gives read access to induction modal text rows stored in a FlatBuffers buffer, each converted
 * into an entry with an ID and two texts. An ID-to-row-index dictionary built on the first lookup
 * serves GetEntry, GetEntries and Exists. The Entries array is converted in full on first access.
 * It serves GetAllEntries and GetAllMatchedEntries and lets GetEntry return an already converted
 * entry.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	public class InductionModalTextMaster : MIDEFEN.Repository.IFlatbuffersDao<InductionModalTextMasterEntry, uint>
	{
		
	
		private System.Collections.Generic.Dictionary<uint, int> identityDict;
		private Mana.Dao.MasterData.InductionModalTextMasterRaw master;
		/// <summary>
		/// Filled all at once by the Entries getter; GetEntry only reads from it and never adds to
		/// it.
		/// </summary>
		private Mana.Dao.MasterData.InductionModalTextMasterEntry[] entries;
	
		public InductionModalTextMaster(byte[] buffer)
		{
			// Only the root table is located here; rows are decoded when a lookup or Entries needs
			// them.
			this.master = Mana.Dao.MasterData.InductionModalTextMasterRaw.GetRootAsInductionModalTextMasterRaw(new FlatBuffers.ByteBuffer (buffer));
		}
	
		private System.Collections.Generic.Dictionary<uint, int> IdentityDict()
		{
			if (identityDict == null) {
				identityDict = CreateIdentityDictionary (master);
			}
			return identityDict;
		}
	
		private System.Collections.Generic.Dictionary<uint, int> CreateIdentityDictionary(Mana.Dao.MasterData.InductionModalTextMasterRaw source)
		{
			var result = new System.Collections.Generic.Dictionary<uint, int>();
			var data = new Mana.Dao.MasterData.InductionModalTextMasterRawEntry();
			for (int i = 0; i < source.EntriesLength; i++) {
				// One scratch raw entry is reused for every row, and only its ID is kept. If two
				// rows share an ID, the later index overwrites the earlier, so for rows 0 and 3
				// both with ID 7, GetEntry(7) returns row 3.
				result [source.GetEntries (data, i).ID] = i;
			}
			return result;
		}
	
		/// <summary>
		/// GetEntry by id
		/// </summary>
		/// <returns>InductionModalTextMasterEntry.</returns>
		public Mana.Dao.MasterData.InductionModalTextMasterEntry GetEntry (uint id)
		{
			int index;
			if (!IdentityDict ().TryGetValue (id, out index)) {
				return null;
			} else if (entries != null && entries [index] != null) {
				return entries [index];
			} else {
				return Mana.Dao.MasterData.InductionModalTextMasterEntry.Create (master.GetEntries (index));
			}
		}
	
		/// <summary>
		/// GetEntries by id
		/// </summary>
		/// <returns>System.Collections.Generic.IList<InductionModalTextMasterEntry>.</returns>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InductionModalTextMasterEntry> GetEntries (uint[] ids)
		{
			var result = new System.Collections.Generic.List<Mana.Dao.MasterData.InductionModalTextMasterEntry> ();
			// Unknown IDs are dropped, so the result follows the order of ids but can be shorter.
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
		/// <returns>System.Collections.Generic.IList<InductionModalTextMasterEntry>.</returns>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InductionModalTextMasterEntry> GetAllEntries ()
		{
			return Entries.ToList ();
		}
	
		/// <summary>
		/// Gets the matching entries.
		/// </summary>
		/// <returns>System.Collections.Generic.IList<InductionModalTextMasterEntry>.</returns>
		/// <param name="predicate">Predicate.</param>
		public System.Collections.Generic.IList<Mana.Dao.MasterData.InductionModalTextMasterEntry> GetAllMatchedEntries (System.Predicate<Mana.Dao.MasterData.InductionModalTextMasterEntry> predicate)
		{
			// Reading Entries here converts every row on the first call, even if the predicate
			// matches none.
			return Entries.Where (entry => predicate(entry)).ToList ();
		}
		
		public bool Exists (uint id)
		{
			return (IdentityDict().ContainsKey(id));
		}
	
		public Mana.Dao.MasterData.InductionModalTextMasterRaw Raw {
			get {
				return master;
			}
		}
		public Mana.Dao.MasterData.InductionModalTextMasterEntry[] Entries {
			get { 
				if (entries == null) {
					entries = new Mana.Dao.MasterData.InductionModalTextMasterEntry[master.EntriesLength];
					for (int i = 0; i < master.EntriesLength; i++) {
						entries [i] = Mana.Dao.MasterData.InductionModalTextMasterEntry.Create (master.GetEntries (i));
					}
				}
				return entries; 
			}
		}
	}
	
	public class InductionModalTextMasterEntry : TeldaRel.Transaction.IDaoEntry, MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
	{
		public InductionModalTextMasterEntry ()
		{
		}
		public string IDAsString { get { return ID.ToString(); } }
	
		public uint ID {
			get;
			set;
		}
		public string Text1 {
			get;
			set;
		}
		
		public string Text2 {
			get;
			set;
		}
		
		
		public static Mana.Dao.MasterData.InductionModalTextMasterEntry Create (Mana.Dao.MasterData.InductionModalTextMasterRawEntry source)
		{
			var result = new Mana.Dao.MasterData.InductionModalTextMasterEntry ();
			result.ID = source.ID;
			// A null text in the raw row stays null in the entry rather than becoming an empty
			// string.
			if (source.Text1 != null) {
				result.Text1 = source.Text1;
			} else {
				result.Text1 = null;
			}
			if (source.Text2 != null) {
				result.Text2 = source.Text2;
			} else {
				result.Text2 = null;
			}
			return result;
		}	
	}
}
#pragma warning restore 1591
