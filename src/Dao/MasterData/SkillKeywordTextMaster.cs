/*
 * Gives read access by uint ID to the rows of a FlatBuffers table held in a byte buffer. Two
 * caches are filled lazily from the same root table. The ID-to-position map is built on the first
 * GetEntry, GetEntries or Exists call. The decoded entry array is built the first time Entries,
 * GetAllEntries or GetAllMatchedEntries runs. GetEntry uses the decoded array once it exists and
 * otherwise decodes just the one row it needs.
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
/// SkillKeywordTextMasterマスタの構造を表したクラス
/// </summary>
public class SkillKeywordTextMaster : IFlatbuffersDao<SkillKeywordTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private SkillKeywordTextMasterRaw master;
	private SkillKeywordTextMasterEntry[] entries;

	public SkillKeywordTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = SkillKeywordTextMasterRaw.GetRootAsSkillKeywordTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	/// <summary>
	/// Builds the map once; later calls reuse it without reading the buffer again.
	/// </summary>
	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public SkillKeywordTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public SkillKeywordTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new SkillKeywordTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = SkillKeywordTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(SkillKeywordTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// One accessor is reused for every row, so the scan reads only IDs and creates no entry
		// object per row.
		var entryBuf = new SkillKeywordTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public SkillKeywordTextMasterEntry GetEntry(uint id)
	{
		int index;
		// Returns null when the ID is absent. With duplicate IDs only the later row can be reached
		// here, though Entries still holds both.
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
			return SkillKeywordTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<SkillKeywordTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<SkillKeywordTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのSkillKeywordTextMasterEntryを取得する。
	/// </summary>
	public IList<SkillKeywordTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<SkillKeywordTextMasterEntry> GetAllMatchedEntries(System.Predicate<SkillKeywordTextMasterEntry> predicate)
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
