#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// ExpansionTextMasterエントリを格納するクラス。
/// </summary>
public class ExpansionTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public ExpansionTextMasterEntry() { }

	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string Name { get; set; }

	#endregion

	/// <summary>
	/// Copies the fields out of the buffer view; a missing string stays null.
	/// </summary>
	public static ExpansionTextMasterEntry Create(ExpansionTextMasterRawEntry source)
	{
		var entry = new ExpansionTextMasterEntry();
		entry.ID = source.ID;
		entry.Name = source.Name;
		return entry;
	}
}

}
#pragma warning restore 1591
