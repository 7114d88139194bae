/*
 * Holds one decoded GachaHallText row as plain settable properties, so it stays usable apart from
 * the buffer it came from.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// GachaHallTextMasterエントリを格納するクラス。
/// </summary>
public class GachaHallTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public GachaHallTextMasterEntry() { }

	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string Name { get; set; }

	public string TicketName { get; set; }

	public string GemOnlyGachaDescriptionTitle { get; set; }

	public string GemOnlyGachaDescriptionBody { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static GachaHallTextMasterEntry Create(GachaHallTextMasterRawEntry source)
	{
		var entry = new GachaHallTextMasterEntry();
		// Each property is read once from the buffer view here and stored as its own value, so the
		// view may be re-pointed at another row afterwards.
		entry.ID = source.ID;
		entry.Name = source.Name;
		entry.TicketName = source.TicketName;
		entry.GemOnlyGachaDescriptionTitle = source.GemOnlyGachaDescriptionTitle;
		entry.GemOnlyGachaDescriptionBody = source.GemOnlyGachaDescriptionBody;
		return entry;
	}
}

}
#pragma warning restore 1591
