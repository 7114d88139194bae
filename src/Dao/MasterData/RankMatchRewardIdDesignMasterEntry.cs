/*
 * A record that maps a reward ID to three display design types, loaded from and saved to a
 * string-keyed dictionary. Init requires all four keys. Each enum is parsed as an int and then
 * cast, so an int with no named member is kept as it is. ToDict writes ID as long and each enum as
 * int, and Clone makes a round trip through both.
 */
using GuardProperty;
using TeldaRel.Transaction;
using Mana.Model.RankMatchRewardIdDesign;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
	public class RankMatchRewardIdDesignMasterEntry : DaoEntry, ISchemaConvertible
	{
		public ColosseumSceneRankMatchButtonType ColosseumSceneRankMatchButtonType
		{
			get;
			protected set;
		}

		public BattleSceneGardianFrameType BattleSceneGardianFrameType
		{
			get;
			protected set;
		}

		public BattleSceneVsFrameType BattleSceneVsFrameType
		{
			get;
			protected set;
		}

		public RankMatchRewardIdDesignMasterEntry()
		{
			this.ID = (uint)new GuardUint();
		}

		public RankMatchRewardIdDesignMasterEntry(IDictionary dict) : base(dict)
		{
		}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
		{
		}

		[Preserve]
		public override void Init(IDictionary dict)
		{
			// ID goes through GuardUint.Parse and is then converted to uint, while the three enum
			// fields use plain int.Parse.
			this.ID = (uint)GuardUint.Parse(dict["ID"].ToString());
			this.ColosseumSceneRankMatchButtonType = (ColosseumSceneRankMatchButtonType)int.Parse(dict["ColosseumSceneRankMatchButtonType"].ToString());
			this.BattleSceneGardianFrameType = (BattleSceneGardianFrameType)int.Parse(dict["BattleSceneGardianFrameType"].ToString());
			this.BattleSceneVsFrameType = (BattleSceneVsFrameType)int.Parse(dict["BattleSceneVsFrameType"].ToString());
		}

		[Preserve]
		public override IDictionary ToDict()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary["ID"] = (long)this.ID;
			dictionary["ColosseumSceneRankMatchButtonType"] = (int)this.ColosseumSceneRankMatchButtonType;
			dictionary["BattleSceneGardianFrameType"] = (int)this.BattleSceneGardianFrameType;
			dictionary["BattleSceneVsFrameType"] = (int)this.BattleSceneVsFrameType;
			return dictionary;
		}

		[Preserve]
		public override DaoEntry Clone()
		{
			return new RankMatchRewardIdDesignMasterEntry(this.ToDict());
		}
	}
}
