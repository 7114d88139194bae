/*
 * Holds one rank match text row as settable properties; Create fills a new entry from a
 * RankMatchTextMasterRawEntry, and IDAsString gives the ID as decimal text.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// RankMatchTextMasterエントリを格納するクラス。
/// </summary>
public class RankMatchTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public RankMatchTextMasterEntry() { }

	/// <summary>
	/// Computed from ID on every read, so it follows any later change to ID; for example, an ID of
	/// 12 reads as "12".
	/// </summary>
	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string Name { get; set; }

	public string Description { get; set; }

	public string Rule { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static RankMatchTextMasterEntry Create(RankMatchTextMasterRawEntry source)
	{
		var entry = new RankMatchTextMasterEntry();
		entry.ID = source.ID;
		entry.Name = source.Name;
		entry.Description = source.Description;
		entry.Rule = source.Rule;
		return entry;
	}
}

}
#pragma warning restore 1591
