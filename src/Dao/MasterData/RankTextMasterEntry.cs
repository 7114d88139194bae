#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// RankTextMasterエントリを格納するクラス。
/// </summary>
public class RankTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public RankTextMasterEntry() { }

	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string RankName { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static RankTextMasterEntry Create(RankTextMasterRawEntry source)
	{
		var entry = new RankTextMasterEntry();
		entry.ID = source.ID;
		entry.RankName = source.RankName;
		return entry;
	}
}

}
#pragma warning restore 1591
