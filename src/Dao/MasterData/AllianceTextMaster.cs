/*
 * Wraps a FlatBuffers byte buffer of alliance text rows and serves them as AllianceTextMasterEntry
 * objects looked up by ID. The constructor only locates the root table. The map from ID to row
 * index and the full entry array are each built the first time they are needed and then reused.
 * GetEntry and Exists use the index map, while GetAllEntries and GetAllMatchedEntries decode every
 * row through Entries. Until Entries has been read, each GetEntry call decodes its row again.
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
/// AllianceTextMasterマスタの構造を表したクラス
/// </summary>
public class AllianceTextMaster : IFlatbuffersDao<AllianceTextMasterEntry, uint>
{
	/// <summary>
	/// Maps each row ID to its position in the buffer's entries vector; null until IdentityDict
	/// first runs.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private AllianceTextMasterRaw master;
	/// <summary>
	/// Decoded rows in buffer order, filled all at once by Entries; GetEntry reuses them only after
	/// that.
	/// </summary>
	private AllianceTextMasterEntry[] entries;

	public AllianceTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = AllianceTextMasterRaw.GetRootAsAllianceTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public AllianceTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public AllianceTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new AllianceTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = AllianceTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(AllianceTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// One view object is re-pointed at each row in turn, since only its ID is read before
		// moving on.
		var entryBuf = new AllianceTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public AllianceTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Entries fills every slot at once, so a non-null array always holds this row; otherwise
		// the row is decoded again and not stored.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return AllianceTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<AllianceTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<AllianceTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのAllianceTextMasterEntryを取得する。
	/// </summary>
	public IList<AllianceTextMasterEntry> GetAllEntries()
	{
		// Returns a new list on each call, but the entry objects in it are the cached ones shared
		// with other callers.
		return Entries.ToList();
	}

	public IList<AllianceTextMasterEntry> GetAllMatchedEntries(System.Predicate<AllianceTextMasterEntry> predicate)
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
