/*
 * Read-only lookup over a FlatBuffers buffer of deck recipe label texts. The constructor wraps the
 * bytes as the root table, and both an ID-to-index map and an array of converted entries are built
 * lazily. GetEntry finds an ID's position through the map and reuses the array entry only once
 * Entries has been read; before that, it converts the row afresh on every call without storing it.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;
using System.Linq;

public class DeckRecipeLabelTextMaster : MIDEFEN.Repository.IFlatbuffersDao<DeckRecipeLabelTextMasterEntry, uint>
{
    /// <summary>
    /// Maps each row ID to its position in the buffer's vector. With duplicate IDs the last
    /// position wins, so IDs 10, 20, 10 give {10: 2, 20: 1}.
    /// </summary>
    private System.Collections.Generic.Dictionary<uint, int> identityDict;
    private DeckRecipeLabelTextMasterRaw master;
    /// <summary>
    /// Null until Entries is first read, then filled for every row.
    /// </summary>
    private DeckRecipeLabelTextMasterEntry[] entries;

    public DeckRecipeLabelTextMaster(byte[] buffer)
    {
        master = DeckRecipeLabelTextMasterRaw.GetRootAsDeckRecipeLabelTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
    }

    private System.Collections.Generic.Dictionary<uint, int> IdentityDict()
    {
        if(identityDict == null)
        {
            identityDict = CreateIdentityDictionary(master);
        }
        return identityDict;
    }

    public DeckRecipeLabelTextMasterRaw Raw
    {
        get
        {
            return master;
        }
    }

    public DeckRecipeLabelTextMasterEntry[] Entries
    {
        get
        {
            if(entries == null)
            {
                entries = new DeckRecipeLabelTextMasterEntry[master.EntriesLength];
                for (var i = 0; i < master.EntriesLength; i++)
                {
                    entries[i] = DeckRecipeLabelTextMasterEntry.Create(master.GetEntries(i));
                }
            }
            return entries;
        }
    }


    private System.Collections.Generic.Dictionary<uint, int> CreateIdentityDictionary(DeckRecipeLabelTextMasterRaw source)
    {
        var dict = new System.Collections.Generic.Dictionary<uint, int>();

        // One accessor is reused for every row and re-pointed by GetEntries, since only its ID is
        // read before moving on.
        var obj = new Mana.Dao.MasterData.DeckRecipeLabelTextMasterRawEntry();
        for(var i = 0 ; i < source.EntriesLength ; i++)
        {
            dict[source.GetEntries(obj, i).ID] = i;
        }
        return dict;
    }

    public DeckRecipeLabelTextMasterEntry GetEntry(uint id)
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


        return DeckRecipeLabelTextMasterEntry.Create(master.GetEntries(index));
    }

    public System.Collections.Generic.IList<DeckRecipeLabelTextMasterEntry> GetEntries(uint[] ids)
    {
        var source = new System.Collections.Generic.List<DeckRecipeLabelTextMasterEntry>();
        // Unknown IDs are skipped, and the result keeps the order of ids and any repeats.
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

    public System.Collections.Generic.IList<DeckRecipeLabelTextMasterEntry> GetAllEntries()
    {
        // Reading Entries here fills the cache that later GetEntry calls reuse; the returned list
        // is a new copy.
        return Entries.ToList();
    }

    public System.Collections.Generic.IList<DeckRecipeLabelTextMasterEntry> GetAllMatchedEntries(System.Predicate<DeckRecipeLabelTextMasterEntry> predicate)
    {
        return Entries.Where(entry => predicate(entry)).ToList();
    }

    public bool Exists(uint id)
    {
        // Checks the map alone, so no entry is converted.
        return IdentityDict().ContainsKey(id);
    }
}

}
