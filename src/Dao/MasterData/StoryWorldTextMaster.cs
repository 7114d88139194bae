/*
 * Turns a FlatBuffers buffer into entries that can be found by uint ID. The ID map and the decoded
 * array are both built lazily from the root table the constructor finds, and each is kept for the
 * object's lifetime. GetEntry, GetEntries and Exists rely on the map. The bulk readers rely on the
 * array, which GetEntry also prefers once it exists.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Scripting;


/// <summary>
/// StoryWorldTextMasterマスタの構造を表したクラス
/// </summary>
public class StoryWorldTextMaster : IFlatbuffersDao<StoryWorldTextMasterEntry, uint>
{
	/// <summary>
	/// Built by CreateIdentityDictionary on the first call that needs it.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private StoryWorldTextMasterRaw master;
	private StoryWorldTextMasterEntry[] entries;

	public StoryWorldTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = StoryWorldTextMasterRaw.GetRootAsStoryWorldTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			// Filled only here, so every lookup after the first sees the same map.
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public StoryWorldTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public StoryWorldTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				// Sized to the row count so that index i lines up with the positions in the ID
				// map.
				entries = new StoryWorldTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = StoryWorldTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(StoryWorldTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new StoryWorldTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public StoryWorldTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Returns the cached object when the array exists, so callers then see one shared instance
		// per row.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return StoryWorldTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<StoryWorldTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<StoryWorldTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのStoryWorldTextMasterEntryを取得する。
	/// </summary>
	public IList<StoryWorldTextMasterEntry> GetAllEntries()
	{
		// Triggers the full decode if it has not happened yet, then copies the cached entries into
		// a new list.
		return Entries.ToList();
	}

	public IList<StoryWorldTextMasterEntry> GetAllMatchedEntries(System.Predicate<StoryWorldTextMasterEntry> predicate)
	{
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
