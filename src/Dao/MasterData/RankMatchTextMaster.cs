/*
 * Wraps a FlatBuffers byte array of rank-match text rows and serves them by uint ID. Row lookup
 * goes through an ID-to-index dictionary that IdentityDict builds once, on first need, by walking
 * every row. Full listings go through the Entries array, which is decoded in one pass the first
 * time it is read. GetEntry uses an already decoded array element when there is one and otherwise
 * decodes only the requested row.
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
/// RankMatchTextMasterマスタの構造を表したクラス
/// </summary>
public class RankMatchTextMaster : IFlatbuffersDao<RankMatchTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private RankMatchTextMasterRaw master;
	private RankMatchTextMasterEntry[] entries;

	public RankMatchTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = RankMatchTextMasterRaw.GetRootAsRankMatchTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public RankMatchTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public RankMatchTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new RankMatchTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = RankMatchTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	/// <summary>
	/// Reuses one row view for the whole walk and reads only ID from it. For rows with IDs 5, 7, 5
	/// the result is {5 → 2, 7 → 1}.
	/// </summary>
	private Dictionary<uint, int> CreateIdentityDictionary(RankMatchTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new RankMatchTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public RankMatchTextMasterEntry GetEntry(uint id)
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
			return RankMatchTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	/// <summary>
	/// Result order follows ids, and a repeated id yields its entry again. A null ids array throws
	/// at ids.Length.
	/// </summary>
	public IList<RankMatchTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<RankMatchTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのRankMatchTextMasterEntryを取得する。
	/// </summary>
	public IList<RankMatchTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<RankMatchTextMasterEntry> GetAllMatchedEntries(System.Predicate<RankMatchTextMasterEntry> predicate)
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
