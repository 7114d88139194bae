/*
 * Master table of tutorial transition entries built from dictionaries. Each entry's Init parses
 * ID, Order and SceneType as required numbers and reads the three parameter fields as optional.
 * ToDict writes the same keys back, so Clone and CloneRaw copy an entry by passing ToDict output
 * to a new instance. SchemaConvertion does nothing here.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using Mana.Model.Tutorial;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData{
  public class TutorialTransitionMaster:MasterDaoBase<TutorialTransitionMasterEntry> {
    public TutorialTransitionMaster(IList list) : base(list) {}
    public TutorialTransitionMaster(IDictionary dict) : base(dict) {}

    [Preserve]
    public override TeldaRel.Transaction.Dao CloneRaw(){
      return new TutorialTransitionMaster(ToDict());
    }
  }

  public class TutorialTransitionMasterEntry:DaoEntry, ISchemaConvertible {
    public TutorialTransitionMasterEntry(){}
    public TutorialTransitionMasterEntry(IDictionary dict):base(dict){}
    //表示順(トランジション数ナンバリング)
    public int Order { get; protected set; }
    //進捗トランジション種類区分
    public TutorialSceneType SceneType { get; protected set; }
    //パラメータ1
    public uint ParamId1 { get; protected set; }
    //パラメータ1
    public string ParamText1 { get; protected set; }
    //パラメータ2
    public string ParamText2 { get; protected set; }

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

    [Preserve]
    public override void Init(IDictionary dict) {
      // These three keys are required: a missing or null value makes this throw. Values go through
      // ToString, so numbers boxed as long or int and numeric strings parse alike.
      ID = uint.Parse(dict["ID"].ToString());
      Order = int.Parse(dict["Order"].ToString());
      // The cast keeps any integer, including numbers that have no named TutorialSceneType member.
      SceneType = (TutorialSceneType)int.Parse(dict["SceneType"].ToString());
      // An absent or null value gives 0 here and null for the two texts; a text value that is not
      // a string also gives null.
      ParamId1 = dict.Contains("ParamId1") && dict["ParamId1"] != null? uint.Parse(dict["ParamId1"].ToString()) : 0u;
      ParamText1 = dict.Contains("ParamText1") && dict["ParamText1"] != null? dict["ParamText1"] as string : null;
      ParamText2 = dict.Contains("ParamText2") && dict["ParamText2"] != null? dict["ParamText2"] as string : null;
    }

    [Preserve]
    public override IDictionary ToDict(){
      var dict = new Dictionary<string, object>();
      // Numbers are widened to long, but SceneType stays int. A ParamId1 of 0 is written as 0, so
      // after a round trip an absent ParamId1 and a ParamId1 of 0 look the same.
      dict["ID"] = (long)ID;
      dict["Order"] = (long)Order;
      dict["SceneType"] = (int)this.SceneType;
      dict["ParamId1"] = (long)ParamId1;
      dict["ParamText1"] = ParamText1;
      dict["ParamText2"] = ParamText2;
      return dict;
    }
    [Preserve]
    public override DaoEntry Clone() {
      return new TutorialTransitionMasterEntry(ToDict());
    }
  }
}
