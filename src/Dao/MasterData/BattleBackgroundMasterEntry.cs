/*
 * Holds one battle background row made of a background id, a BGM name and a flag for random
 * availability, all stored as plain types rather than guards, so the parameterless constructor has
 * nothing to set. Init reads the fields from a dictionary, ToDict writes them back, and Clone
 * copies through that output.
 */
using System.Collections.Generic;
using Mana.Model;
using TeldaRel.Transaction;
using TeldaRel;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	/// <summary>
	/// BattleBackgroundのエントリーレコードを格納するクラス。
	/// </summary>
	public class BattleBackgroundMasterEntry : DaoEntry, ISchemaConvertible
	{
		public BattleBackgroundMasterEntry()
		{
		}

		public BattleBackgroundMasterEntry(System.Collections.IDictionary dict):
		base(dict)
		{

		}

		#region Properties

		/// <summary>
		/// 背景ID
		/// </summary>
		public uint BackgroundId { get;protected set; }

		/// <summary>
		/// BGM
		/// </summary>
		public string BgmName { get;protected set; }

		/// <summary>
		/// 有効かどうか
		/// </summary>
		public bool IsRandomAvailable { get;protected set; }

		#endregion

		#region Serialization

		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{


		}

		[Preserve]
		public override void Init(System.Collections.IDictionary dict)
		{
			// Every key is read without a Contains check: a null ID, BackgroundId or
			// IsRandomAvailable throws on ToString.
			this.ID = uint.Parse(dict["ID"].ToString());
			BackgroundId = uint.Parse(dict["BackgroundId"].ToString());
			// A value that is not a string becomes a null name here rather than throwing.
			BgmName = dict["BgmName"] as string;
			// The flag is parsed from text, and bool.Parse ignores case, so both "True" and
			// "false" work; ToDict stores a real bool, whose ToString gives "True" or "False" on
			// the way back in.
			IsRandomAvailable = bool.Parse(dict["IsRandomAvailable"].ToString());
		}

		[Preserve]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			dict["ID"] = (long)this.ID;
			dict["BackgroundId"] = (long)BackgroundId;
			dict["BgmName"] = BgmName;
			dict["IsRandomAvailable"] = IsRandomAvailable;
			return dict;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			// Copies the entry by building a new dictionary and passing it to the forwarding
			// constructor.
			return new BattleBackgroundMasterEntry(ToDict());
		}

		#endregion
	}
}
