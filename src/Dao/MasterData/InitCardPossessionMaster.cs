/*
 * Holds initial card possession rows, each with an ID, a card ID and a count, and converts them to
 * and from string-keyed dictionaries. Clone and CloneRaw both copy through ToDict, so a copy
 * carries exactly the fields ToDict writes.
 */
#pragma warning disable 1591


namespace Mana.Dao.MasterData
{
	public class InitCardPossessionMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.InitCardPossessionMasterEntry>
	{
		public InitCardPossessionMaster(System.Collections.IList list) : base(list)
		{
		}
	
		public InitCardPossessionMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			var clone = new Mana.Dao.MasterData.InitCardPossessionMaster(this.ToDict());
			return clone;
		}
	}
	
	public class InitCardPossessionMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public InitCardPossessionMasterEntry()
		{
			// Gives the guarded fields starting values so an entry built without a dictionary has
			// no null fields.
			CardId = new GuardProperty.GuardUint();
			Num = new GuardProperty.GuardInt();
		}
	
		public InitCardPossessionMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}
		
		public GuardProperty.GuardUint CardId {
			get;
			protected set;
		}
		
		public GuardProperty.GuardInt Num {
			get;
			protected set;
		}
	
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
	
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			// Reads ID, CardId and Num by calling ToString on each value and parsing it, with no
			// presence or null checks, so a null value throws and a non-numeric one fails to
			// parse.
			ID = uint.Parse(dict["ID"].ToString());
			CardId = GuardProperty.GuardUint.Parse(dict["CardId"].ToString());
			Num = GuardProperty.GuardInt.Parse(dict["Num"].ToString());
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			// Numbers are stored as long, which Init reads back through ToString and parsing.
			dict["ID"] = (long)ID;
			dict["CardId"] = (long)CardId;
			dict["Num"] = (long)Num;
			
			return dict;
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			var dict = this.ToDict();
			var entry = new Mana.Dao.MasterData.InitCardPossessionMasterEntry(dict);
			return entry;
		}
	}
}
#pragma warning restore 1591
