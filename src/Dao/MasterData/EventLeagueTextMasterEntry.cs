/*
 * Plain, settable copy of one league text row, detached from the buffer view it was read from.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// EventLeagueTextMasterエントリを格納するクラス。
/// </summary>
public class EventLeagueTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public EventLeagueTextMasterEntry() { }

	/// <summary>
	/// Decimal text of ID; for example, 42 becomes "42".
	/// </summary>
	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string LeagueName { get; set; }

	public string Description { get; set; }

	public string Rule { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static EventLeagueTextMasterEntry Create(EventLeagueTextMasterRawEntry source)
	{
		// Each field is read from the view once here, so the entry keeps its values after the view
		// is moved to another row.
		var entry = new EventLeagueTextMasterEntry();
		entry.ID = source.ID;
		entry.LeagueName = source.LeagueName;
		entry.Description = source.Description;
		entry.Rule = source.Rule;
		return entry;
	}
}

}
#pragma warning restore 1591
