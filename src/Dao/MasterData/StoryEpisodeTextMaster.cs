/*
 * Wraps a FlatBuffers buffer so its rows can be fetched by uint ID, checked for, or read all at
 * once. Nothing is decoded in the constructor. The first ID lookup scans every row's ID into a map
 * of positions, and the first whole-table read decodes every row into an array that stays cached.
 * Single lookups decode a row on demand until that array exists, and read from the array
 * afterwards.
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
/// StoryEpisodeTextMasterマスタの構造を表したクラス
/// </summary>
public class StoryEpisodeTextMaster : IFlatbuffersDao<StoryEpisodeTextMasterEntry, uint>
{
	/// <summary>
	/// Keyed by row ID; the value is the row's index into the buffer's vector and into the entries
	/// array alike.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private StoryEpisodeTextMasterRaw master;
	private StoryEpisodeTextMasterEntry[] entries;

	public StoryEpisodeTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = StoryEpisodeTextMasterRaw.GetRootAsStoryEpisodeTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public StoryEpisodeTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public StoryEpisodeTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new StoryEpisodeTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = StoryEpisodeTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(StoryEpisodeTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new StoryEpisodeTextMasterRawEntry();
		// A full scan of the vector, so the first lookup costs time in proportion to the row count
		// even when one ID is wanted.
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public StoryEpisodeTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return StoryEpisodeTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<StoryEpisodeTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<StoryEpisodeTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのStoryEpisodeTextMasterEntryを取得する。
	/// </summary>
	public IList<StoryEpisodeTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<StoryEpisodeTextMasterEntry> GetAllMatchedEntries(System.Predicate<StoryEpisodeTextMasterEntry> predicate)
	{
		// The predicate runs on every decoded row and matches keep their buffer order; the first
		// call decodes all rows even if few match.
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		// Checks only the ID map, so no entry is decoded, though the map is still built on first
		// use.
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
