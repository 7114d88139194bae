/*
 * Wraps a FlatBuffers table of league text rows and serves them by unsigned ID. Two caches fill
 * lazily: an ID-to-row-index map built on the first lookup, and a full array of decoded entries
 * built the first time Entries is read. Lookups by ID go through the map and reuse the array's
 * objects only after the array exists; until then each lookup decodes a fresh entry.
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
/// EventLeagueTextMasterマスタの構造を表したクラス
/// </summary>
public class EventLeagueTextMaster : IFlatbuffersDao<EventLeagueTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private EventLeagueTextMasterRaw master;
	private EventLeagueTextMasterEntry[] entries;

	public EventLeagueTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = EventLeagueTextMasterRaw.GetRootAsEventLeagueTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public EventLeagueTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public EventLeagueTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new EventLeagueTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = EventLeagueTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(EventLeagueTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new EventLeagueTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			// The same view object is re-pointed at each row, so only its ID is read before the
			// next call moves it elsewhere.
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public EventLeagueTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// For example, two GetEntry(5) calls before Entries is read give two distinct objects;
		// after it, both give the one shared array element.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return EventLeagueTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<EventLeagueTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<EventLeagueTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのEventLeagueTextMasterEntryを取得する。
	/// </summary>
	public IList<EventLeagueTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<EventLeagueTextMasterEntry> GetAllMatchedEntries(System.Predicate<EventLeagueTextMasterEntry> predicate)
	{
		// The result list is built at once, so a null predicate throws here rather than later.
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
