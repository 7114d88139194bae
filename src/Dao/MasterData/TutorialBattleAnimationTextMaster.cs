/*
 * Provides lookup by uint ID over rows stored in a FlatBuffers buffer. The constructor only
 * locates the root table, and reading is deferred. The first ID-based call scans all row IDs into
 * a map from ID to position. The first bulk call decodes every row into a cached array. GetEntry
 * combines the two: it finds the position through the map and then takes the cached entry if the
 * array is already built.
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
/// TutorialBattleAnimationTextMasterマスタの構造を表したクラス
/// </summary>
public class TutorialBattleAnimationTextMaster : IFlatbuffersDao<TutorialBattleAnimationTextMasterEntry, uint>
{
	private Dictionary<uint, int> identityDict;
	/// <summary>
	/// The root table; every read, including Raw, goes through this one object.
	/// </summary>
	private TutorialBattleAnimationTextMasterRaw master;
	private TutorialBattleAnimationTextMasterEntry[] entries;

	public TutorialBattleAnimationTextMaster(byte[] buffer)
	{
		// Only the root table is located; entries are decoded on first use.
		master = TutorialBattleAnimationTextMasterRaw.GetRootAsTutorialBattleAnimationTextMasterRaw(new FlatBuffers.ByteBuffer(buffer));
	}

	private Dictionary<uint, int> IdentityDict()
	{
		if (identityDict == null)
		{
			identityDict = CreateIdentityDictionary(master);
		}
		return identityDict;
	}

	/// <summary>
	/// Exposes the table the class reads from, for reads that bypass the entry objects and both
	/// caches.
	/// </summary>
	public TutorialBattleAnimationTextMasterRaw Raw
	{
		get
		{
			return master;
		}
	}

	public TutorialBattleAnimationTextMasterEntry[] Entries
	{
		get
		{
			if (entries == null)
			{
				// All rows are decoded in one pass, so the first call costs time in proportion to
				// the table size.
				entries = new TutorialBattleAnimationTextMasterEntry[master.EntriesLength];
				for (int i = 0; i < master.EntriesLength; i++)
				{
					entries[i] = TutorialBattleAnimationTextMasterEntry.Create(master.GetEntries(i));
				}
			}
			return entries;
		}
	}

	private Dictionary<uint, int> CreateIdentityDictionary(TutorialBattleAnimationTextMasterRaw source)
	{
		var dict = new Dictionary<uint, int>();
		var entryBuf = new TutorialBattleAnimationTextMasterRawEntry();
		for (int i = 0; i < source.EntriesLength; ++i)
		{
			var entry = source.GetEntries(entryBuf, i);
			// With duplicate IDs the later row wins.
			dict[entry.ID] = i;
		}
		return dict;
	}

	public TutorialBattleAnimationTextMasterEntry GetEntry(uint id)
	{
		int index;
		// The map lookup replaces a scan of the rows; an unknown ID ends the call with null.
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
			return TutorialBattleAnimationTextMasterEntry.Create(master.GetEntries(index));
		}
	}

	/// <summary>
	/// Each ID costs one map lookup. Before Entries is read, each hit also decodes its row anew.
	/// </summary>
	public IList<TutorialBattleAnimationTextMasterEntry> GetEntries(uint[] ids)
	{
		var result = new List<TutorialBattleAnimationTextMasterEntry>();
		// Unknown ids are skipped.
		for (int i = 0; i < ids.Length; i++)
		{
			var entry = GetEntry(ids[i]);
			if (entry != null) result.Add(entry);
		}
		return result;
	}

	/// <summary>
	/// すべてのTutorialBattleAnimationTextMasterEntryを取得する。
	/// </summary>
	public IList<TutorialBattleAnimationTextMasterEntry> GetAllEntries()
	{
		return Entries.ToList();
	}

	public IList<TutorialBattleAnimationTextMasterEntry> GetAllMatchedEntries(System.Predicate<TutorialBattleAnimationTextMasterEntry> predicate)
	{
		return Entries.Where((entry) => predicate(entry)).ToList();
	}

	public bool Exists(uint id)
	{
		// True for any ID present in the buffer, even if its row has not been decoded.
		return IdentityDict().ContainsKey(id);
	}

}

}
#pragma warning restore 1591
