/*
 * Gives lookup by ID over an ExpansionTextMaster FlatBuffers buffer without decoding every row up
 * front. Two caches fill lazily and apart from each other: the ID-to-row-index map on the first
 * GetEntry or Exists call, and the decoded entry array on the first read of Entries. GetEntry
 * finds the row index through the map, then returns the cached object if the array exists or else
 * decodes just that row.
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
/// ExpansionTextMasterマスタの構造を表したクラス
/// </summary>
public class ExpansionTextMaster : IFlatbuffersDao<ExpansionTextMasterEntry, uint>
{
	/// <summary>
	/// Row position of each ID in the buffer's entry vector; null until first needed.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private ExpansionTextMasterRaw master;
	private ExpansionTextMasterEntry[] entries;

	public ExpansionTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = ExpansionTextMasterRaw.GetRootAsExpansionTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public ExpansionTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public ExpansionTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new ExpansionTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = ExpansionTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(ExpansionTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// One view object is re-pointed at each row in turn, so the scan allocates no view per
		// row.
		var entryBuf = new ExpansionTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public ExpansionTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Until Entries has been read, each call decodes a fresh object, so two lookups of one ID
		// give different instances; afterwards the cached instance is shared.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return ExpansionTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<ExpansionTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<ExpansionTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのExpansionTextMasterEntryを取得する。
	/// </summary>
	public IList<ExpansionTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<ExpansionTextMasterEntry> GetAllMatchedEntries(System.Predicate<ExpansionTextMasterEntry> predicate)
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
