/*
 * Serves rank text rows from a FlatBuffers byte array, looked up by uint ID. Nothing is decoded in
 * the constructor. The ID index and the decoded Entries array are each built the first time a
 * method needs them and then kept for the object's lifetime. Single-ID lookups use the index and
 * reuse a decoded entry only when the array has already been built.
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
/// RankTextMasterマスタの構造を表したクラス
/// </summary>
public class RankTextMaster : IFlatbuffersDao<RankTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private RankTextMasterRaw master;
	private RankTextMasterEntry[] entries;

	public RankTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = RankTextMasterRaw.GetRootAsRankTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public RankTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public RankTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				// The length comes from the buffer's entries vector; a root table without that
				// vector gives 0 and an empty array.
				entries = new RankTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = RankTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(RankTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new RankTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public RankTextMasterEntry GetEntry(uint id)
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
			return RankTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<RankTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<RankTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのRankTextMasterEntryを取得する。
	/// </summary>
	public IList<RankTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	/// <summary>
	/// The predicate runs once per entry, in table order. A null predicate throws on the first
	/// entry, but with no entries the call returns an empty list.
	/// </summary>
	public IList<RankTextMasterEntry> GetAllMatchedEntries(System.Predicate<RankTextMasterEntry> predicate)
	{
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	/// <summary>
	/// Only the index is consulted, so checking existence never decodes an entry.
	/// </summary>
	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
