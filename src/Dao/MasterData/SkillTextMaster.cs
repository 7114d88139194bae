/*
 * Looks up rows of a FlatBuffers table by uint ID and decodes them into entry objects only when
 * they are asked for. A lazily built ID-to-index map serves single lookups and existence checks. A
 * lazily decoded array serves whole-table reads, and GetEntry reuses that array once it exists.
 * Besides the root table, the only state is these two caches, each filled once and never cleared.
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
/// SkillTextMasterマスタの構造を表したクラス
/// </summary>
public class SkillTextMaster : IFlatbuffersDao<SkillTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private SkillTextMasterRaw master;
	private SkillTextMasterEntry[] entries;

	public SkillTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = SkillTextMasterRaw.GetRootAsSkillTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public SkillTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	/// <summary>
	/// Always hands back the same array once it is built, so changing its slots changes what
	/// GetEntry returns later.
	/// </summary>
	public SkillTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new SkillTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = SkillTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(SkillTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new SkillTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public SkillTextMasterEntry GetEntry(uint id)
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
			return SkillTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<SkillTextMasterEntry> GetEntries(uint[] ids)
	{
		// Results follow the order of ids: an ID given twice appears twice, and an empty array
		// gives an empty list.
		var result = new List<SkillTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのSkillTextMasterEntryを取得する。
	/// </summary>
	public IList<SkillTextMasterEntry> GetAllEntries()
	{
		// Copies into a new list. Adding or removing items leaves the cache alone, but the entry
		// objects are the cached ones.
		return Entries.ToList();
	}

	public IList<SkillTextMasterEntry> GetAllMatchedEntries(System.Predicate<SkillTextMasterEntry> predicate)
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
