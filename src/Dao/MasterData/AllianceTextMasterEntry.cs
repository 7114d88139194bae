/*
 * Plain holder for one alliance text row with a settable ID and four strings; Create copies the
 * values out of a FlatBuffers row view so the result no longer reads from the buffer.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// AllianceTextMasterエントリを格納するクラス。
/// </summary>
public class AllianceTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public AllianceTextMasterEntry() { }

	/// <summary>
	/// Decimal text of ID, e.g. an ID of 12 gives "12".
	/// </summary>
	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string Name { get; set; }

	public string SubName { get; set; }

	public string RubyName { get; set; }

	public string Description { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static AllianceTextMasterEntry Create(AllianceTextMasterRawEntry source)
	{
		var entry = new AllianceTextMasterEntry();
		entry.ID = source.ID;
		entry.Name = source.Name;
		entry.SubName = source.SubName;
		entry.RubyName = source.RubyName;
		entry.Description = source.Description;
		return entry;
	}
}

}
#pragma warning restore 1591
