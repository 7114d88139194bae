/*
 * Serves event match text rows from a FlatBuffers buffer by unsigned ID. The root table is located
 * at construction. An ID-to-row-index map is built on the first ID query, and a decoded entry
 * array on the first read of Entries. GetEntry prefers an array element when the array exists and
 * otherwise decodes the row afresh, so object identity depends on whether Entries was read.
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
/// EventMatchTextMasterマスタの構造を表したクラス
/// </summary>
public class EventMatchTextMaster : IFlatbuffersDao<EventMatchTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private EventMatchTextMasterRaw master;
	private EventMatchTextMasterEntry[] entries;

	public EventMatchTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = EventMatchTextMasterRaw.GetRootAsEventMatchTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public EventMatchTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public EventMatchTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new EventMatchTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = EventMatchTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(EventMatchTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new EventMatchTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			// With rows holding IDs 5, 7, 5 the map becomes {5:2, 7:1}: lookups reach row 2, yet
			// Entries and GetAllEntries still hold all three rows.
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public EventMatchTextMasterEntry GetEntry(uint id)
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
			return EventMatchTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	/// <summary>
	/// Results keep the order of ids and repeat an entry when an id repeats; a null array throws.
	/// </summary>
	public IList<EventMatchTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<EventMatchTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのEventMatchTextMasterEntryを取得する。
	/// </summary>
	public IList<EventMatchTextMasterEntry> GetAllEntries()
	{
		// Each call gives a new list, but its elements are the shared cached entries.
		return Entries.ToList();
	}

	public IList<EventMatchTextMasterEntry> GetAllMatchedEntries(System.Predicate<EventMatchTextMasterEntry> predicate)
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
