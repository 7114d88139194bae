/*
 * Serves title name rows from a FlatBuffers buffer, keyed by uint ID. Only the root table is found
 * up front. The full entry array and the map from ID to row index are each built lazily, once.
 * Lookups by ID go through the map, while the whole-table queries go through Entries, which
 * GetEntry reuses only once it exists.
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
/// TitleTextMasterマスタの構造を表したクラス
/// </summary>
public class TitleTextMaster : IFlatbuffersDao<TitleTextMasterEntry, uint>
{
	/// <summary>
	/// Null until the first ID lookup; after that it maps each ID to its last row index.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private TitleTextMasterRaw master;
	private TitleTextMasterEntry[] entries;

	public TitleTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = TitleTextMasterRaw.GetRootAsTitleTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public TitleTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public TitleTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				// Decodes every row in one pass; zero rows give an empty array.
				entries = new TitleTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = TitleTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(TitleTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// A single reusable accessor keeps the scan from allocating one object per row.
		var entryBuf = new TitleTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public TitleTextMasterEntry GetEntry(uint id)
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
			// The result is not stored, so repeated calls made before Entries is read return
			// distinct objects.
			return TitleTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<TitleTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<TitleTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのTitleTextMasterEntryを取得する。
	/// </summary>
	public IList<TitleTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<TitleTextMasterEntry> GetAllMatchedEntries(System.Predicate<TitleTextMasterEntry> predicate)
	{
		// Reads every entry, even if the predicate rejects most of them.
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
