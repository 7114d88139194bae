#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// EventMatchTextMasterエントリを格納するクラス。
/// </summary>
public class EventMatchTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public EventMatchTextMasterEntry() { }

	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string EventName { get; set; }

	public string Description { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static EventMatchTextMasterEntry Create(EventMatchTextMasterRawEntry source)
	{
		var entry = new EventMatchTextMasterEntry();
		entry.ID = source.ID;
		entry.EventName = source.EventName;
		entry.Description = source.Description;
		return entry;
	}
}

}
#pragma warning restore 1591
