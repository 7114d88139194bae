/*
 * Reads entries out of a FlatBuffers byte buffer keyed by uint ID. Lookups by ID first build a
 * position map by scanning the rows once. Bulk reads decode all rows into a cached array. Both
 * caches come from the one root table found in the constructor. After the bulk decode, a lookup
 * returns the shared cached entry rather than decoding the row again.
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
/// StoryStageTextMasterマスタの構造を表したクラス
/// </summary>
public class StoryStageTextMaster : IFlatbuffersDao<StoryStageTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private StoryStageTextMasterRaw master;
	/// <summary>
	/// Slot i holds the decoded form of row i, matching the positions stored in identityDict.
	/// </summary>
	private StoryStageTextMasterEntry[] entries;

	public StoryStageTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = StoryStageTextMasterRaw.GetRootAsStoryStageTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public StoryStageTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public StoryStageTextMasterEntry[] Entries
	{
		get
		{
			// Decodes all rows on the first read; an empty table gives a zero-length array, not
			// null.
			if (entries == null)
			{
				entries = new StoryStageTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = StoryStageTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(StoryStageTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new StoryStageTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			// Reads the row through the shared accessor, which is overwritten by the next
			// iteration.
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public StoryStageTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		if (entries != null && entries[index] != null)
		{
			// The cache check only matters after Entries has run; before that the row is decoded
			// afresh on each call.
			return entries[index];
		}
		else
		{
			return StoryStageTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<StoryStageTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<StoryStageTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのStoryStageTextMasterEntryを取得する。
	/// </summary>
	public IList<StoryStageTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<StoryStageTextMasterEntry> GetAllMatchedEntries(System.Predicate<StoryStageTextMasterEntry> predicate)
	{
		// Returns a new list each time; with no match it is empty rather than null.
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
