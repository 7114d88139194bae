/*
 * Serves card text rows (ID, artist name, flavor text) by uint ID from a FlatBuffers buffer.
 * Construction only locates the root table. An ID-to-index dictionary is made on the first lookup,
 * and a managed Entries array on the first read of Entries; both are then kept. GetEntry finds a
 * row index through the dictionary and returns the cached entry if Entries exists, otherwise a
 * newly created one. GetEntries, GetAllEntries and GetAllMatchedEntries are built on GetEntry or
 * Entries.
 */
using System.Collections.Generic;
using System.Linq;
using MIDEFEN.Repository;
using FlatBuffers;
using System;

#nullable enable

namespace Mana.Dao.MasterData
{
    public class CardTextMaster : IFlatbuffersDao<CardTextMasterEntry, uint>
    {
        /// <summary>
        /// Maps each row ID to its vector index. It stays null until IdentityDict first runs.
        /// </summary>
        private Dictionary<uint, int>? identityDict;
        private readonly CardTextMasterRaw master;
        private CardTextMasterEntry[]? entries;

        public CardTextMaster(byte[] buffer)
        {
            master = CardTextMasterRaw.GetRootAsCardTextMasterRaw(new ByteBuffer(buffer));
        }

        private Dictionary<uint, int> IdentityDict()
        {
            if (identityDict == null)
            {
                identityDict = CreateIdentityDictionary(master);
            }
            return identityDict;
        }

        public CardTextMasterRaw Raw => master;

        public CardTextMasterEntry[] Entries
        {
            get
            {
                if (entries == null)
                {
                    // Sized from EntriesLength and filled in order, so entries[i] corresponds to
                    // raw row i.
                    entries = new CardTextMasterEntry[master.EntriesLength];
                    for (var i = 0; i < master.EntriesLength; i++)
                    {
                        entries[i] = CardTextMasterEntry.Create(master.GetEntries(i));
                    }
                }
                return entries;
            }
        }

        private Dictionary<uint, int> CreateIdentityDictionary(CardTextMasterRaw source)
        {
            var dict = new Dictionary<uint, int>();

            var tempEntry = new CardTextMasterRawEntry();
            for (var i = 0; i < source.EntriesLength; i++)
            {
                // A single reusable row reader is repositioned per index. With duplicate IDs the
                // last index is kept, so rows 1 and 4 sharing ID 20 map 20 to 4.
                dict[source.GetEntries(tempEntry, i).ID] = i;
            }

            return dict;
        }

        public CardTextMasterEntry? GetEntry(uint id)
        {
            if (!IdentityDict().TryGetValue(id, out int position))
            {
                return null;
            }
            // Before Entries is first read, this path returns a fresh uncached object on every
            // call.
            if (entries != null && entries[position] != null)
            {
                return entries[position];
            }
            return CardTextMasterEntry.Create(master.GetEntries(position));
        }

        public IList<CardTextMasterEntry> GetEntries(uint[] ids)
        {
            var results = new List<CardTextMasterEntry>();

            for (var i = 0; i < ids.Length; i++)
            {
                var entry = GetEntry(ids[i]);
                // IDs without a row are dropped, so the result keeps the order of ids but can be
                // shorter.
                if (entry != null) results.Add(entry);
            }

            return results;
        }

        public IList<CardTextMasterEntry> GetAllEntries()
        {
            return Entries.ToList();
        }

        public IList<CardTextMasterEntry> GetAllMatchedEntries(Predicate<CardTextMasterEntry> predicate)
        {
            return Entries.Where((entry) => predicate(entry)).ToList();
        }

        public bool Exists(uint id)
        {
            return IdentityDict().ContainsKey(id);
        }
    }
}
