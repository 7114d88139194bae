/*
 * Gives read access to guardian text records stored in a FlatBuffers byte buffer, whose root is
 * read once when the object is built. ID lookups use an ID-to-index map that is built on the first
 * lookup. Records become entry objects lazily: Entries converts and caches every record, while
 * GetEntry converts a single record on demand. GetEntry reuses the cache only after Entries has
 * been read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using TeldaRel.Transaction;

namespace Mana.Dao.MasterData
{
public class GuardianTextMaster : MIDEFEN.Repository.IFlatbuffersDao<GuardianTextMasterEntry, uint>
{
		/// <summary>
		/// Maps each record ID to its position in the buffer; null until IdentityDict first runs.
		/// </summary>
		private Dictionary<uint, int> identityDict;
		GuardianTextMasterRaw master;
		GuardianTextMasterEntry[] entries;

		public GuardianTextMaster (byte[] buffer)
		{
				this.master = GuardianTextMasterRaw.GetRootAsGuardianTextMasterRaw (new FlatBuffers.ByteBuffer (buffer));
		}

		Dictionary<uint, int> IdentityDict ()
		{
				if (identityDict == null) {
						identityDict = CreateIdentityDictionary (master);
				}
				return identityDict;
		}

		public GuardianTextMasterRaw Raw {
				get {
						return this.master;
				}
		}

		public GuardianTextMasterEntry[] Entries {
				get {
						// The first read converts every record and keeps the array, so later calls
						// return the same instances.
						if (entries == null) {
								entries = new GuardianTextMasterEntry[master.EntriesLength];
								for (int i = 0; i < (int)master.EntriesLength; i++) {
										entries [i] = GuardianTextMasterEntry.Create (master.GetEntries (i));
								}
						}
						return entries;
				}
		}

		Dictionary<uint, int> CreateIdentityDictionary (GuardianTextMasterRaw source)
		{
				var dict = new Dictionary<uint, int> ();
				// One raw accessor is reused for every index, so building the map creates no new
				// raw objects.
				var entry = new GuardianTextMasterRawEntry ();
				for (int i = 0; i < (int)source.EntriesLength; i++) {
						// With duplicate IDs the later index overwrites the earlier one, so
						// lookups find the last record.
						dict [source.GetEntries (entry, i).ID] = i;
				}
				return dict;
		}

		public GuardianTextMasterEntry GetEntry (uint id)
		{
				int index;
				if (!IdentityDict ().TryGetValue (id, out index))
						return null;

				// Until Entries has been read the cache is null, and each call builds a fresh
				// object, so two calls for the same ID return different instances.
				if (entries != null) {
						if (entries [index] != null)
								return entries [index];
				}

				return GuardianTextMasterEntry.Create (master.GetEntries (index));
		}

		public IList<GuardianTextMasterEntry> GetEntries (uint[] ids)
		{
				var list = new List<GuardianTextMasterEntry> ();
				// Unknown IDs are skipped, so the list can be shorter than ids; it keeps the order
				// of ids, and a repeated ID appears each time it is given.
				for (int i = 0; i < ids.Length; i++) {
						var entry = GetEntry (ids [i]);
						if (entry != null) {
								list.Add (entry);
						}
				}
				return list;
		}

		public IList<GuardianTextMasterEntry> GetAllEntries ()
		{
				return Entries.ToList ();
		}

		public IList<GuardianTextMasterEntry> GetAllMatchedEntries (Predicate<GuardianTextMasterEntry> predicate)
		{
				// Forces conversion of every record through Entries before filtering.
				return Entries.Where ((entry) => {
						return predicate (entry);
				}).ToList ();
		}

		public bool Exists (uint id)
		{
				return IdentityDict ().ContainsKey (id);
		}
}
}
