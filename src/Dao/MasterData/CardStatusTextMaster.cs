/*
 * Serves card status text rows by uint ID from a FlatBuffers byte buffer without converting the
 * whole table up front. The constructor only locates the root table. The ID-to-position dictionary
 * is built on the first lookup, and the managed Entries array is built on the first read of
 * Entries; both are then kept for later calls. GetEntry uses the dictionary to find a row position
 * and reuses the cached object when Entries has already been built, otherwise it creates a fresh
 * entry from the raw row. The list methods build on GetEntry or on Entries.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using FlatBuffers;
using System;

#nullable enable

namespace Mana.Dao.MasterData
{
    public class CardStatusTextMaster : IFlatbuffersDao<CardStatusTextMasterEntry, uint>
    {
        /// <summary>
        /// Maps each row's ID to its index in the raw entries vector. It stays null until
        /// IdentityDict first runs.
        /// </summary>
        private Dictionary<uint, int>? identityDict;
        private readonly CardStatusTextMasterRaw master;
        private CardStatusTextMasterEntry[]? entries;

        public CardStatusTextMaster(byte[] buffer)
        {
            master = CardStatusTextMasterRaw.GetRootAsCardStatusTextMasterRaw(new ByteBuffer(buffer));
        }

        private Dictionary<uint, int> IdentityDict()
        {
            if (identityDict == null)
            {
                identityDict = CreateIdentityDictionary(master);
            }
            return identityDict;
        }

        public CardStatusTextMasterRaw Raw => master;

        public CardStatusTextMasterEntry[] Entries
        {
            get
            {
                if (entries == null)
                {
                    // The array is sized once from EntriesLength and filled in index order, so
                    // entries[i] matches raw row i.
                    entries = new CardStatusTextMasterEntry[master.EntriesLength];
                    for (var i = 0; i < master.EntriesLength; i++)
                    {
                        entries[i] = CardStatusTextMasterEntry.Create(master.GetEntries(i));
                    }
                }
                return entries;
            }
        }

        private Dictionary<uint, int> CreateIdentityDictionary(CardStatusTextMasterRaw source)
        {
            var dict = new Dictionary<uint, int>();

            var tempEntry = new CardStatusTextMasterRawEntry();
            for (var i = 0; i < source.EntriesLength; i++)
            {
                // One tempEntry is repositioned for every row, so no object is created per row. If
                // IDs repeat, the later index wins: rows 0 and 3 both with ID 7 map 7 to 3.
                dict[source.GetEntries(tempEntry, i).ID] = i;
            }

            return dict;
        }

        public CardStatusTextMasterEntry? GetEntry(uint id)
        {
            if (!IdentityDict().TryGetValue(id, out int position))
            {
                return null;
            }
            // The cached array is used only if Entries was read earlier. Otherwise each call
            // creates a new, uncached entry.
            if (entries != null && entries[position] != null)
            {
                return entries[position];
            }
            return CardStatusTextMasterEntry.Create(master.GetEntries(position));
        }

        public IList<CardStatusTextMasterEntry> GetEntries(uint[] ids)
        {
            var results = new List<CardStatusTextMasterEntry>();

            for (var i = 0; i < ids.Length; i++)
            {
                var entry = GetEntry(ids[i]);
                // Unknown IDs are skipped, so the result can be shorter than ids. It keeps the
                // order of ids, and repeated IDs give repeated entries.
                if (entry != null) results.Add(entry);
            }

            return results;
        }

        public IList<CardStatusTextMasterEntry> GetAllEntries()
        {
            return Entries.ToList();
        }

        public IList<CardStatusTextMasterEntry> GetAllMatchedEntries(Predicate<CardStatusTextMasterEntry> predicate)
        {
            return Entries.Where((entry) => predicate(entry)).ToList();
        }

        public bool Exists(uint id)
        {
            return IdentityDict().ContainsKey(id);
        }
    }
}
