/*
 * A record for one rank that links to neighbouring ranks by ID and carries star counts, loaded
 * from and saved to a string-keyed dictionary. Init requires every field and parses each from its
 * string form. ToDict writes each field back as a long, and Clone makes a round trip through both.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMasterEntry : DaoEntry, ISchemaConvertible
	{
		public int StarBaseNum
		{
			get;
			protected set;
		}

		public uint NextRankId
		{
			get;
			protected set;
		}

		public uint PreviousRankId
		{
			get;
			protected set;
		}

		public uint NextInitRankId
		{
			get;
			protected set;
		}

		public int NextInitStarNum
		{
			get;
			protected set;
		}

		public RankMasterEntry()
		{
		}

		public RankMasterEntry(IDictionary dict) : base(dict)
		{
		}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init(IDictionary dict)
		{
			// uint.Parse throws on negative text, so a -1 in any Id field fails here, while the
			// int fields accept negatives.
			this.ID = uint.Parse(dict["ID"].ToString());
			this.StarBaseNum = int.Parse(dict["StarBaseNum"].ToString());
			this.NextRankId = uint.Parse(dict["NextRankId"].ToString());
			this.PreviousRankId = uint.Parse(dict["PreviousRankId"].ToString());
			this.NextInitRankId = uint.Parse(dict["NextInitRankId"].ToString());
			this.NextInitStarNum = int.Parse(dict["NextInitStarNum"].ToString());
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["ID"] = (long)this.ID;
			// Widening to long keeps every uint and int value exact, so Init reads it back
			// unchanged; a NextRankId of 4000000000, for example, stays 4000000000.
			dictionary["StarBaseNum"] = (long)this.StarBaseNum;
			dictionary["NextRankId"] = (long)this.NextRankId;
			dictionary["PreviousRankId"] = (long)this.PreviousRankId;
			dictionary["NextInitRankId"] = (long)this.NextInitRankId;
			dictionary["NextInitStarNum"] = (long)this.NextInitStarNum;
			return dictionary;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			return new RankMasterEntry(this.ToDict());
		}
	}
}
