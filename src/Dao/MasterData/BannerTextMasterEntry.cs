/*
 * Holds a plain copy of one banner text record: Create reads the ID and both strings from a
 * FlatBuffers entry table into ordinary properties, so callers can use them without the table's
 * accessors.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using TeldaRel.Transaction;
using MIDEFEN.Repository;
using System;
using UnityEngine.Scripting;

/// <summary>
/// BannerTextMasterエントリを格納するクラス。
/// </summary>
public class BannerTextMasterEntry : IDaoEntry, IFlatbuffersDaoEntry<uint>
{
	public BannerTextMasterEntry() { }

	/// <summary>
	/// Gives the ID as decimal text, for example "42" for ID 42.
	/// </summary>
	public string IDAsString { get { return this.ID.ToString(); } }

	#region Properties

	public UInt32 ID { get; set; }

	public string Param1 { get; set; }

	public string Param2 { get; set; }

	#endregion

	public static BannerTextMasterEntry Create(BannerTextMasterRawEntry source)
	{
		var entry = new BannerTextMasterEntry();
		entry.ID = source.ID;
		// A field absent from the table reads as null and stays null here; both branches end up
		// storing what the accessor returned.
		if (source.Param1 != null)
		{
			entry.Param1 = source.Param1;
		}
		else
		{
			entry.Param1 = null;
		}

		if (source.Param2 != null)
		{
			entry.Param2 = source.Param2;
		}
		else
		{
			entry.Param2 = null;
		}

		return entry;
	}
}

}
#pragma warning restore 1591
