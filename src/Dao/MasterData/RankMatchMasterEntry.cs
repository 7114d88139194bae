/*
 * A record for one rank-match period, holding a key plus start and end times kept as unparsed
 * strings. It is loaded from and saved to a string-keyed dictionary, and Clone makes a round trip
 * through ToDict.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMatchMasterEntry : DaoEntry, ISchemaConvertible
	{
		public string UniqueKey
		{
			get;
			protected set;
		}

		public string StartTime
		{
			get;
			protected set;
		}

		public string EndTime
		{
			get;
			protected set;
		}

		public RankMatchMasterEntry()
		{
		}

		public RankMatchMasterEntry(IDictionary dict) : base(dict)
		{
		}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init(IDictionary dict)
		{
			this.ID = uint.Parse(dict["ID"].ToString());
			// Only ID is parsed. A non-string value for any of the three text keys leaves that
			// property null, and ToDict then writes that null back out.
			this.UniqueKey = (dict["UniqueKey"] as string);
			this.StartTime = (dict["StartTime"] as string);
			this.EndTime = (dict["EndTime"] as string);
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["ID"] = (long)this.ID;
			dictionary["UniqueKey"] = this.UniqueKey;
			dictionary["StartTime"] = this.StartTime;
			dictionary["EndTime"] = this.EndTime;
			return dictionary;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			return new RankMatchMasterEntry(this.ToDict());
		}
	}
}
