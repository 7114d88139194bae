/*
 * Holds initial deck rows, each with an ID, a list of card IDs, an alliance ID and a guardian ID,
 * and converts them to and from string-keyed dictionaries. Init tolerates missing keys and null
 * values for every field except ID, and Clone copies through ToDict.
 */
#pragma warning disable 1591

using System.Linq;

namespace Mana.Dao.MasterData
{
	public class InitDeckMaster : TeldaRel.Transaction.MasterDaoBase<Mana.Dao.MasterData.InitDeckMasterEntry>
	{
		public InitDeckMaster(System.Collections.IList list) : base(list)
		{
		}
	
		public InitDeckMaster(System.Collections.IDictionary dict) : base(dict)
		{
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.Dao CloneRaw()
		{
			var clone = new Mana.Dao.MasterData.InitDeckMaster(this.ToDict());
			return clone;
		}
	}
	
	public class InitDeckMasterEntry : TeldaRel.Transaction.DaoEntry, TeldaRel.Transaction.ISchemaConvertible
	{
		public InitDeckMasterEntry()
		{
			// A new entry starts with an empty card list, whereas Init from a dictionary lacking
			// CardIds leaves it null.
			CardIds = new GuardProperty.GuardUint[0];
			AllianceId = new GuardProperty.GuardUint();
			GuardianId = new GuardProperty.GuardUint();
		}
	
		public InitDeckMasterEntry(System.Collections.IDictionary dict) : base(dict)
		{
		}
		
		public GuardProperty.GuardUint[] CardIds {
			get;
			protected set;
		}
		
		public GuardProperty.GuardUint AllianceId {
			get;
			protected set;
		}
		
		public GuardProperty.GuardUint GuardianId {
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
			// A missing or null CardIds value gives a null array, not an empty one; a null element
			// inside the list becomes a default GuardUint, so the list [5, null] yields two
			// entries.
			CardIds = dict.Contains("CardIds") ? dict["CardIds"] != null ?  ((System.Collections.IList)dict["CardIds"]).OfType<object>().Select((____) => ____ != null ? GuardProperty.GuardUint.Parse(____.ToString()) : new GuardProperty.GuardUint()).ToArray() : null : null;
			// A missing key or null value falls back to a default GuardUint instead of throwing;
			// the same holds for GuardianId below.
			AllianceId = dict.Contains("AllianceId") ? dict["AllianceId"] != null ?  GuardProperty.GuardUint.Parse(dict["AllianceId"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
			GuardianId = dict.Contains("GuardianId") ? dict["GuardianId"] != null ?  GuardProperty.GuardUint.Parse(dict["GuardianId"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override System.Collections.IDictionary ToDict()
		{
			var dict = new System.Collections.Generic.Dictionary<string, object>();
			dict["ID"] = (long)ID;
			// A null card list is written as null, so it survives a Clone round trip as null.
			dict["CardIds"] = CardIds != null ?  CardIds.Select((____) => (long)____).ToArray() : null;
			dict["AllianceId"] = (long)AllianceId;
			dict["GuardianId"] = (long)GuardianId;
			
			return dict;
		}
	
		[UnityEngine.Scripting.PreserveAttribute]
		public override TeldaRel.Transaction.DaoEntry Clone()
		{
			var dict = this.ToDict();
			var entry = new Mana.Dao.MasterData.InitDeckMasterEntry(dict);
			return entry;
		}
	}
}
#pragma warning restore 1591
