/*
 * Reads banner text entries from a FlatBuffers byte buffer, decoding only what callers ask for.
 * The id-to-index dictionary is built on the first lookup by id. The full array of entry objects
 * is built on the first read of Entries. Before that array exists, GetEntry creates a new entry
 * from the buffer on every call; once it exists, GetEntry returns the cached object for that
 * index.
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
/// BannerTextMasterマスタの構造を表したクラス
/// </summary>
public class BannerTextMaster : IFlatbuffersDao<BannerTextMasterEntry, uint>
{
	/// <summary>
	/// Maps each entry ID to its position in the buffer's entry vector; it stays null until
	/// IdentityDict first runs.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private BannerTextMasterRaw master;
	/// <summary>
	/// Filled in full the first time Entries is read; GetEntry only reads from it and never adds to
	/// it.
	/// </summary>
	private BannerTextMasterEntry[] entries;

	public BannerTextMaster(byte[] buffer)
	{
		// Only locates the root table; no entry is decoded until it is requested.
		master = BannerTextMasterRaw.GetRootAsBannerTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public BannerTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public BannerTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new BannerTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = BannerTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(BannerTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		// One accessor object is reused for every row, because building the index reads nothing
		// but each entry's ID.
		var entryBuf = new BannerTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// A duplicate ID overwrites the earlier mapping, so the last one wins: if entries 2
			// and 5 both have ID 7, then 7 maps to 5.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public BannerTextMasterEntry GetEntry(uint id)
	{
		int index;
		// An unknown id returns null rather than throwing.
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Until Entries has been read, every call allocates a fresh entry, so two lookups of the
		// same id return different objects.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return BannerTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<BannerTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<BannerTextMasterEntry>();
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			// Unknown ids are skipped, so the list can be shorter than ids; results keep the order
			// of ids, and a repeated id appears each time it is listed.
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのBannerTextMasterEntryを取得する。
	/// メモリ上に既にロードしているEntryは再生成されない。
	/// </summary>
	public IList<BannerTextMasterEntry> GetAllEntries()
	{
		// Reading Entries forces every entry to be decoded once, and each call returns a new list
		// over the same cached objects.
		return Entries.ToList();
	}

	public IList<BannerTextMasterEntry> GetAllMatchedEntries(System.Predicate<BannerTextMasterEntry> predicate)
	{
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		// Builds the id index on first use, but never decodes an entry.
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
