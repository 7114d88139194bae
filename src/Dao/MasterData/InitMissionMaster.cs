/*
 * Holds initial mission rows, each with an ID, a mission ID, a status, a current count and a reset
 * time string, and converts them to and from string-keyed dictionaries. Clone copies through
 * ToDict, so only the fields ToDict writes are carried over.
 */
#pragma warning disable 1591


namespace Mana.Dao.MasterData
{
	public class InitMissionMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.InitMissionMasterEntry>
	{
		public InitMissionMaster(System.Collections.IList list) : base(list)
		{
		}
	
		public InitMissionMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			var clone = new Mana.Dao.MasterData.InitMissionMaster(this.ToDict());
			return clone;
		}
	}
	
	public class InitMissionMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public InitMissionMasterEntry()
		{
			// MissionStatus is not set here, so a new entry starts at the enum's zero value.
			MissionID = new GuardProperty.GuardUint();
			CurrentNum = new GuardProperty.GuardInt();
			ResetsAt = new GuardProperty.GuardString();
		}
	
		public InitMissionMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}
		
		public GuardProperty.GuardUint MissionID {
			get;
			protected set;
		}
		
		public Mana.Model.Mission.MissionStatus MissionStatus {
			get;
			protected set;
		}
		
		public GuardProperty.GuardInt CurrentNum {
			get;
			protected set;
		}
		
		public GuardProperty.GuardString ResetsAt {
			get;
			protected set;
		}
	
		public void SchemaConvertion(string dataSchemaVersion, System.Collections.IDictionary dict)
		{
	
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override void Init(System.Collections.IDictionary dict)
		{
			ID = uint.Parse(dict["ID"].ToString());
			MissionID = GuardProperty.GuardUint.Parse(dict["MissionID"].ToString());
			// The status is parsed as an int and cast to the enum without a range check, so a
			// number outside the defined members is kept as is.
			MissionStatus = (Mana.Model.Mission.MissionStatus)(int.Parse(dict["MissionStatus"].ToString()));
			CurrentNum = GuardProperty.GuardInt.Parse(dict["CurrentNum"].ToString());
			// The as cast turns a value that is not a string into null before it reaches
			// GuardString.Parse, unlike the numeric fields, which go through ToString.
			ResetsAt = GuardProperty.GuardString.Parse(dict["ResetsAt"] as string);
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			dict["MissionID"] = (long)MissionID;
			// The status is written as an int while the other numbers are written as long.
			dict["MissionStatus"] = (int)MissionStatus;
			dict["CurrentNum"] = (long)CurrentNum;
			dict["ResetsAt"] = (string)ResetsAt;
			
			return dict;
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			var dict = this.ToDict();
			var entry = new Mana.Dao.MasterData.InitMissionMasterEntry(dict);
			return entry;
		}
	}
}
#pragma warning restore 1591
