/*
 * Holds a FlatBuffers buffer and answers ID-based and whole-table queries over its rows. An ID map
 * and an entry array are created lazily from the root table and then reused. The map serves
 * GetEntry, GetEntries and Exists. The array serves Entries, GetAllEntries and
 * GetAllMatchedEntries, and GetEntry also takes entries from it once the array has been built.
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
/// UILocalizationTextMasterマスタの構造を表したクラス
/// </summary>
public class UILocalizationTextMaster : IFlatbuffersDao<UILocalizationTextMasterEntry, uint>
{
	/// <summary>
	/// Keys are row IDs and values are indexes; the map can be smaller than the row count when IDs
	/// repeat.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private UILocalizationTextMasterRaw master;
	private UILocalizationTextMasterEntry[] entries;

	public UILocalizationTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = UILocalizationTextMasterRaw.GetRootAsUILocalizationTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			// The first ID-based call pays for the scan of all rows.
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public UILocalizationTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public UILocalizationTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new UILocalizationTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = UILocalizationTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(UILocalizationTextMasterRaw source)
	{
		// For IDs 3, 3 and 9 the map has two keys, {3: 1, 9: 2}.
		var dict = new Dictionary<uint, int>();
		var entryBuf = new UILocalizationTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public UILocalizationTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// The per-slot null check lets the cached array be used whenever it exists; otherwise only
		// this one row is decoded.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return UILocalizationTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<UILocalizationTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<UILocalizationTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			// Skipped IDs leave no gap, so the result can be shorter than ids and its positions
			// need not match.
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのUILocalizationTextMasterEntryを取得する。
	/// </summary>
	public IList<UILocalizationTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<UILocalizationTextMasterEntry> GetAllMatchedEntries(System.Predicate<UILocalizationTextMasterEntry> predicate)
	{
		// Same order as Entries; a predicate that matches nothing gives an empty list.
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
