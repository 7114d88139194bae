/*
 * Master table whose entries carry only an ID. Init parses the required "ID" value, ToDict writes
 * it back widened to long, and Clone and CloneRaw copy through that dictionary. SchemaConvertion
 * does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData{
  public class UILocalizationMaster:MasterDaoBase<UILocalizationMasterEntry> {
    public UILocalizationMaster(IList list) : base(list) {}
    public UILocalizationMaster(IDictionary dict) : base(dict) {}

    [Preserve]
    public override TeldaRel.Transaction.Dao CloneRaw(){
      return new UILocalizationMaster(ToDict());
    }
  }

  public class UILocalizationMasterEntry:DaoEntry, ISchemaConvertible {
    public UILocalizationMasterEntry(){}
    public UILocalizationMasterEntry(IDictionary dict):base(dict){}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

    [Preserve]
    public override void Init(IDictionary dict) {
      // Throws when "ID" is missing, null, or not a number that fits a uint.
      ID = uint.Parse(dict["ID"].ToString());
    }

    [Preserve]
    public override IDictionary ToDict(){
      var dict = new Dictionary<string, object>();
      dict["ID"] = (long)ID;
      return dict;
    }
    [Preserve]
    public override DaoEntry Clone() {
      return new UILocalizationMasterEntry(ToDict());
    }
  }
}
