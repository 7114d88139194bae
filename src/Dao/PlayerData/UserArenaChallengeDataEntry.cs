/*
 * Holds one user's arena challenge state in GuardProperty wrapper types and converts it to and
 * from plain dictionaries. Init parses each key with the wrappers' Parse methods. ToDict casts the
 * wrappers back to bool, long, string or long arrays, and Clone copies through that dictionary.
 * IsReceivedBanCardCompensation is the only optional key on input.
 */
namespace Mana.Dao.PlayerData {
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using TeldaRel.Transaction;
  using GuardProperty;
  using UnityEngine.Scripting;

  /// <summary>
  /// ユーザー闘技場挑戦情報
  /// </summary>
  public class UserArenaChallengeDataEntry:DaoEntry, ISchemaConvertible {
    public GuardBool IsEntered { get; set; }
    public GuardBool IsRetired { get; set; }
    public GuardBool IsReceivedBanCardCompensation { get; set; }
    public GuardInt WinCount { get; set; }
    public GuardInt LoseCount { get; set; }
    public GuardUint GuardianId { get; set; }
    public GuardUint[] CardIds { get; set; }
    public GuardUint[] OpponentUserIds { get; set; }
    public GuardString EntryDateTime { get; set; }

    /// <summary>
    /// Gives every property a fresh wrapper and both ID lists an empty array, so no property of a
    /// default entry is null.
    /// </summary>
    public UserArenaChallengeDataEntry() {
      IsEntered = new GuardBool();
      IsRetired = new GuardBool();
      IsReceivedBanCardCompensation = new GuardBool();
      WinCount = new GuardInt();
      LoseCount = new GuardInt();
      GuardianId = new GuardUint();
      CardIds = new GuardUint[] {};
      OpponentUserIds = new GuardUint[] {};
      EntryDateTime = new GuardString();
    }

    public UserArenaChallengeDataEntry(IDictionary dict):base(dict){}

		public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

    [Preserve]
    public override void Init(IDictionary dict) {
      ID = uint.Parse(dict["ID"].ToString());
      IsEntered = GuardBool.Parse(dict["IsEntered"].ToString());
      IsRetired = GuardBool.Parse(dict["IsRetired"].ToString());
      // An absent or null value falls back to a new GuardBool, so input without this key still
      // loads.
      IsReceivedBanCardCompensation = dict.Contains("IsReceivedBanCardCompensation") && dict["IsReceivedBanCardCompensation"] != null
        ? GuardBool.Parse(dict["IsReceivedBanCardCompensation"].ToString())
        : new GuardBool();
      WinCount = GuardInt.Parse(dict["WinCount"].ToString());
      LoseCount = GuardInt.Parse(dict["LoseCount"].ToString());
      GuardianId = GuardUint.Parse(dict["GuardianId"].ToString());
      // The value must be an IList. Each element is converted through its text, keeping list
      // order.
      CardIds = ((IList)dict["CardIds"]).OfType<object>().Select(_ => _ != null ? GuardUint.Parse(_.ToString()) : new GuardUint()).ToArray();
      OpponentUserIds = ((IList)dict["OpponentUserIds"]).OfType<object>().Select(_ => _ != null ? GuardUint.Parse(_.ToString()) : new GuardUint()).ToArray();
      // A value that is not a string reaches GuardString.Parse as null.
      EntryDateTime = GuardString.Parse(dict["EntryDateTime"] as string);
    }

    [Preserve]
    public override IDictionary ToDict(){
      var dict = new Dictionary<string, object>();
      dict["ID"] = (long)ID;
      dict["IsEntered"] = (bool)IsEntered;
      dict["IsRetired"] = (bool)IsRetired;
      dict["IsReceivedBanCardCompensation"] = (bool)IsReceivedBanCardCompensation;
      dict["WinCount"] = (long)WinCount;
      dict["LoseCount"] = (long)LoseCount;
      dict["GuardianId"] = (long)GuardianId;
      // Both ID lists are written as long arrays, which are IList, so Init can read this output
      // back.
      dict["CardIds"] = CardIds.Select(_=>(long)_).ToArray();
      dict["OpponentUserIds"] = OpponentUserIds.Select(_=>(long)_).ToArray();
      dict["EntryDateTime"] = (string)EntryDateTime;
      return dict;
    }

    [Preserve]
    public override DaoEntry Clone() {
      return new UserArenaChallengeDataEntry(ToDict());
    }
  }
}
