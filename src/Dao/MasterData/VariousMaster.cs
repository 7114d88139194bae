/*
 * Master table of key/value entries built from dictionaries. Init parses the required ID and takes
 * Key and Value as strings; a value that is not a string becomes null. ToDict writes the same
 * three keys back with ID as long, and Clone and CloneRaw copy an entry by passing that dictionary
 * to a new instance.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData{
  public class VariousMaster:MasterDaoBase<VariousMasterEntry> {
    public VariousMaster(IList list) : base(list) {}
    public VariousMaster(IDictionary dict) : base(dict) {}

    [Preserve]
    public override TeldaRel.Transaction.Dao CloneRaw(){
      return new VariousMaster(ToDict());
    }
  }

  public class VariousMasterEntry:DaoEntry, ISchemaConvertible {
    public VariousMasterEntry() { }
    public VariousMasterEntry(IDictionary dict) : base(dict) {}
    public string Key { get; protected set; }
    public string Value { get; protected set; }

    public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

    [Preserve]
    public override void Init(IDictionary dict) {
      ID = uint.Parse(dict["ID"].ToString());
      Key = dict["Key"] as string;
      Value = dict["Value"] as string;
    }

    [Preserve]
    public override IDictionary ToDict(){
      var dict = new Dictionary<string, object>();
      dict["ID"] = (long)ID;
      dict["Key"] = Key;
      dict["Value"] = Value;
      return dict;
    }

    [Preserve]
    public override DaoEntry Clone() {
      return new VariousMasterEntry(ToDict());
    }
  }
}
