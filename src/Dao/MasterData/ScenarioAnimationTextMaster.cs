/*
 * Serves the rows of a FlatBuffers buffer by uint ID without decoding them all up front. The
 * constructor only finds the root table. IdentityDict builds a map from ID to row position on the
 * first lookup, and Entries decodes every row once into a cached array. GetEntry and Exists go
 * through the map, while GetAllEntries and GetAllMatchedEntries force the full decode. Once that
 * decode has run, GetEntry hands out the cached objects instead of new ones.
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
/// ScenarioAnimationTextMasterマスタの構造を表したクラス
/// </summary>
public class ScenarioAnimationTextMaster : IFlatbuffersDao<ScenarioAnimationTextMasterEntry, uint>
{
	/// <summary>
	/// Null until the first lookup by ID; after that it maps each ID to its row position in the
	/// buffer.
	/// </summary>
	private Dictionary<uint, int> identityDict;
	private ScenarioAnimationTextMasterRaw master;
	/// <summary>
	/// Null until Entries is read; GetEntry uses it only once it has been filled.
	/// </summary>
	private ScenarioAnimationTextMasterEntry[] entries;

	public ScenarioAnimationTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = ScenarioAnimationTextMasterRaw.GetRootAsScenarioAnimationTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	public ScenarioAnimationTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public ScenarioAnimationTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new ScenarioAnimationTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = ScenarioAnimationTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(ScenarioAnimationTextMasterRaw source)
	{
		// For rows with IDs 5, 7 and 5, the result is {5: 2, 7: 1}, so ID 5 points at the third
		// row.
		var dict = new Dictionary<uint, int>();
		var entryBuf = new ScenarioAnimationTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public ScenarioAnimationTextMasterEntry GetEntry(uint id)
	{
		int index;
		if (IdentityDict().TryGetValue(id, out index) == false)
		{
			return null;
		}

		// Before Entries is read, each call decodes a new object, so two calls with one ID return
		// different instances; after that they share the cached one.
		if (entries != null && entries[index] != null)
		{
			return entries[index];
		}
		else
		{
			return ScenarioAnimationTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	public IList<ScenarioAnimationTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<ScenarioAnimationTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのScenarioAnimationTextMasterEntryを取得する。
	/// </summary>
	public IList<ScenarioAnimationTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<ScenarioAnimationTextMasterEntry> GetAllMatchedEntries(System.Predicate<ScenarioAnimationTextMasterEntry> predicate)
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
