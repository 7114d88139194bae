/*
 * Read-only lookup over a FlatBuffers buffer of deck recipe texts. The buffer is wrapped as a root
 * table at construction, while the ID-to-index map and the array of converted entries are each
 * made on first use and then kept. Lookups by ID go through the map, and GetEntry reuses an array
 * entry only after Entries has been read.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;
using System.Linq;

public class DeckRecipeTextMaster : MIDEFEN.Repository.IFlatbuffersDao<DeckRecipeTextMasterEntry, uint>
{
    /// <summary>
    /// Maps ID to vector position; if two rows share an ID, the later position overwrites the
    /// earlier.
    /// </summary>
    private System.Collections.Generic.Dictionary<uint, int> identityDict;
    private DeckRecipeTextMasterRaw master;
    private DeckRecipeTextMasterEntry[] entries;

    public DeckRecipeTextMaster(byte[] buffer)
    {
        master = DeckRecipeTextMasterRaw.GetRootAsDeckRecipeTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
    }

    private System.Collections.Generic.Dictionary<uint, int> IdentityDict()
    {
        if(identityDict == null)
        {
            identityDict = CreateIdentityDictionary(master);
        }
        return identityDict;
    }

    public DeckRecipeTextMasterRaw Raw
    {
        get
        {
            return master;
        }
    }

    public DeckRecipeTextMasterEntry[] Entries
    {
        get
        {
            if(entries == null)
            {
                // Sized from EntriesLength, so an empty or absent vector gives an empty array.
                entries = new DeckRecipeTextMasterEntry[master.EntriesLength];
                for (var i = 0; i < master.EntriesLength; i++)
                {
                    entries[i] = DeckRecipeTextMasterEntry.Create(master.GetEntries(i));
                }
            }
            return entries;
        }
    }


    private System.Collections.Generic.Dictionary<uint, int> CreateIdentityDictionary(DeckRecipeTextMasterRaw source)
    {
        var dict = new System.Collections.Generic.Dictionary<uint, int>();

        // A single accessor is moved from row to row, which avoids one allocation per row.
        var obj = new Mana.Dao.MasterData.DeckRecipeTextMasterRawEntry();
        for(var i = 0 ; i < source.EntriesLength ; i++)
        {
            dict[source.GetEntries(obj, i).ID] = i;
        }
        return dict;
    }

    public DeckRecipeTextMasterEntry GetEntry(uint id)
    {
        int index = 0;
        if (!IdentityDict().TryGetValue(id, out index))
        {
            return null;
        }

        if (entries != null && entries[index] != null)
        {
            return entries[index];
        }


        // Without the cache, a new entry is built on every call and not kept.
        return DeckRecipeTextMasterEntry.Create(master.GetEntries(index));
    }

    public System.Collections.Generic.IList<DeckRecipeTextMasterEntry> GetEntries(uint[] ids)
    {
        var source = new System.Collections.Generic.List<DeckRecipeTextMasterEntry>();
        // Unknown IDs drop out, and found entries keep the order of ids, repeats included.
        for(var i = 0 ; i < ids.Length ; i++)
        {
            var entry = GetEntry(ids[i]);
            if (entry != null)
            {
                source.Add(entry);
            }
        }
        return source;
    }

    public System.Collections.Generic.IList<DeckRecipeTextMasterEntry> GetAllEntries()
    {
        return Entries.ToList();
    }

    public System.Collections.Generic.IList<DeckRecipeTextMasterEntry> GetAllMatchedEntries(System.Predicate<DeckRecipeTextMasterEntry> predicate)
    {
        // Filters a fresh list drawn from the cached Entries array, filling the cache if needed.
        return Entries.Where(entry => predicate(entry)).ToList();
    }

    public bool Exists(uint id)
    {
        return IdentityDict().ContainsKey(id);
    }
}

}
