/*
 * Gives lookup by uint ID over tips rows stored in a FlatBuffers buffer. The constructor only
 * finds the root table. The Entries array and the ID-to-index dictionary are each built on first
 * use and then kept. GetEntry reuses the cached Entries objects only after Entries has been read;
 * before that it decodes a fresh object on each call.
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
/// TipsTextMasterマスタの構造を表したクラス
/// </summary>
public class TipsTextMaster : IFlatbuffersDao<TipsTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private TipsTextMasterRaw master;
	private TipsTextMasterEntry[] entries;

	public TipsTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = TipsTextMasterRaw.GetRootAsTipsTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public TipsTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public TipsTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new TipsTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = TipsTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(TipsTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// One accessor is re-pointed at each row instead of allocating one per row.
		var entryBuf = new TipsTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		// For rows with IDs 5, 9, 5 this returns {5: 2, 9: 1}.
		return dict;
	}

	public TipsTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Before Entries is built, each call decodes a new object that is not stored.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return TipsTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<TipsTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<TipsTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのTipsTextMasterEntryを取得する。
	/// </summary>
	public IList<TipsTextMasterEntry> GetAllEntries()
	{
		// Builds a new list on each call; the entry objects in it are shared with the cached
		// array.
		return Entries.ToList();
	}

	public IList<TipsTextMasterEntry> GetAllMatchedEntries(System.Predicate<TipsTextMasterEntry> predicate)
	{
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		// Builds the ID dictionary if needed but decodes no entry.
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
