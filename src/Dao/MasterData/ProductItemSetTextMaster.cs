/*
 * Serves rows of a table held as a FlatBuffers byte array, looked up by uint ID. The constructor
 * only locates the root table, and two caches fill on demand and independently. The first is an
 * ID-to-row-index dictionary, built by GetEntry, GetEntries or Exists. The second is an array of
 * decoded entries, built by Entries, GetAllEntries or GetAllMatchedEntries. GetEntry finds the row
 * through the index and returns the cached entry when the array exists; otherwise it decodes only
 * that row, so ID lookups never decode the whole table.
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
/// ProductItemSetTextMasterマスタの構造を表したクラス
/// </summary>
public class ProductItemSetTextMaster : IFlatbuffersDao<ProductItemSetTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	private ProductItemSetTextMasterRaw master;
	private ProductItemSetTextMasterEntry[] entries;

	public ProductItemSetTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = ProductItemSetTextMasterRaw.GetRootAsProductItemSetTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public ProductItemSetTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	/// <summary>
	/// The same array is returned on every call, so callers share it, and an element they replace
	/// changes what GetEntry returns for that row.
	/// </summary>
	public ProductItemSetTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new ProductItemSetTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = ProductItemSetTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(ProductItemSetTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new ProductItemSetTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public ProductItemSetTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Before Entries has been read, each call decodes a new object, so two lookups of one id
		// give distinct instances. After that, both lookups get the shared cached one.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return ProductItemSetTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<ProductItemSetTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<ProductItemSetTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのProductItemSetTextMasterEntryを取得する。
	/// </summary>
	public IList<ProductItemSetTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<ProductItemSetTextMasterEntry> GetAllMatchedEntries(System.Predicate<ProductItemSetTextMasterEntry> predicate)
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
