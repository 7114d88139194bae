/*
 * Holds one guardian master-data record: the numeric fields sit in guarded wrapper types,
 * DisplayOrder is a plain int, and the rest are voice-name strings. Init fills the record from a
 * dictionary keyed by property name, and ToDict writes it back with the same keys. Clone passes
 * ToDict's output to the dictionary constructor, so the key sets of Init and ToDict must stay
 * identical. SchemaConvertion has an empty body.
 */
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using GuardProperty;

namespace Mana.Dao.MasterData
{
public class GuardianMasterEntry : DaoEntry, ISchemaConvertible
{
	/// <summary>
	/// Gives the four guarded fields non-null instances; DisplayOrder stays 0 and the voice-name
	/// strings stay null until Init runs.
	/// </summary>
	public GuardianMasterEntry() : base()
	{
        AllianceId = new GuardUint();
        CharacterId = new GuardUint();
        IsPlayerAvailable = new GuardBool();
        SkillId = new GuardUint();
   	}

	/// <summary>
	/// Hands the dictionary to the base constructor and sets no field itself.
	/// </summary>
	public GuardianMasterEntry(IDictionary dict) : base(dict)
	{
	}

    // Property(get;set;)
    public GuardUint AllianceId { get; protected set; }

    public GuardUint CharacterId { get; protected set; }

    /// <summary>
    /// The only numeric field without a guarded wrapper.
    /// </summary>
    public int DisplayOrder { get; protected set; }

    public GuardBool IsPlayerAvailable { get; protected set; }

    public GuardUint SkillId { get; protected set; }

    public string WinMessageVoiceName { get; protected set; }

    public string LoseMessageVoiceName { get; protected set; }

    public string Chat1MessageVoiceName { get; protected set; }

    public string Chat2MessageVoiceName { get; protected set; }

    public string Chat3MessageVoiceName { get; protected set; }

    public string Chat4MessageVoiceName { get; protected set; }

    public string Chat5MessageVoiceName { get; protected set; }

    public string Chat6MessageVoiceName { get; protected set; }

    public string AutoChat1MessageVoiceName { get; protected set; }

    public string AutoChat2MessageVoiceName { get; protected set; }

    public string AutoChat3MessageVoiceName { get; protected set; }

    public string AutoChat4MessageVoiceName { get; protected set; }

    public string AutoChat5MessageVoiceName { get; protected set; }

    public string AutoChat6MessageVoiceName { get; protected set; }



    #region  スキーマ変換
    /// <summary>
    /// The body is empty, so any schema version string and dictionary pass through with no effect.
    /// </summary>
    public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
    {
    }
    #endregion



#region API Method
	/// <summary>
	/// Declared as an override, with the Preserve attribute on it.
	/// </summary>
	[UnityEngine.Scripting.Preserve]
		public override void Init (IDictionary dict)
		{
			// Each number and bool goes through the value's ToString and a Parse, so stored values
			// of any boxed type (for example long 42 → "42" → 42) are accepted. A null value
			// throws, and so does text such as "4.5" or "abc".
			base.ID = uint.Parse(dict["ID"].ToString());
			this.AllianceId = GuardProperty.GuardUint.Parse(dict["AllianceId"].ToString());
			this.CharacterId = GuardProperty.GuardUint.Parse(dict["CharacterId"].ToString());
			this.DisplayOrder = int.Parse(dict["DisplayOrder"].ToString());
			this.IsPlayerAvailable = GuardProperty.GuardBool.Parse(dict["IsPlayerAvailable"].ToString());
			this.SkillId = GuardProperty.GuardUint.Parse(dict["SkillId"].ToString());
			// A value that is null or not a string becomes null here instead of throwing, so
			// missing voice names surface later as nulls.
			this.WinMessageVoiceName = dict["WinMessageVoiceName"] as string;
			this.LoseMessageVoiceName = dict["LoseMessageVoiceName"] as string;
			this.Chat1MessageVoiceName = dict["Chat1MessageVoiceName"] as string;
			this.Chat2MessageVoiceName = dict["Chat2MessageVoiceName"] as string;
			this.Chat3MessageVoiceName = dict["Chat3MessageVoiceName"] as string;
			this.Chat4MessageVoiceName = dict["Chat4MessageVoiceName"] as string;
			this.Chat5MessageVoiceName = dict["Chat5MessageVoiceName"] as string;
			this.Chat6MessageVoiceName = dict["Chat6MessageVoiceName"] as string;
			this.AutoChat1MessageVoiceName = dict["AutoChat1MessageVoiceName"] as string;
			this.AutoChat2MessageVoiceName = dict["AutoChat2MessageVoiceName"] as string;
			this.AutoChat3MessageVoiceName = dict["AutoChat3MessageVoiceName"] as string;
			this.AutoChat4MessageVoiceName = dict["AutoChat4MessageVoiceName"] as string;
			this.AutoChat5MessageVoiceName = dict["AutoChat5MessageVoiceName"] as string;
			this.AutoChat6MessageVoiceName = dict["AutoChat6MessageVoiceName"] as string;
			}
		#endregion

		#region avoid IL2CPP
		[UnityEngine.Scripting.Preserve]
		public override IDictionary ToDict()
		{
			var dict = new Dictionary<string, object>();
			// Integers are widened to long so every number goes out as the same boxed type. Init
			// reads them back through ToString, so a negative DisplayOrder such as -3 round-trips
			// as "-3".
			dict["ID"] = (long)ID;
			dict["AllianceId"] = (long)AllianceId;
			dict["CharacterId"] = (long)CharacterId;
			dict["DisplayOrder"] = (long)DisplayOrder;
			// The cast unwraps the guarded bool to a plain bool for the dictionary.
			dict["IsPlayerAvailable"] = (bool)IsPlayerAvailable;
			dict["SkillId"] = (long)SkillId;
			dict["WinMessageVoiceName"] = WinMessageVoiceName;
			dict["LoseMessageVoiceName"] = LoseMessageVoiceName;
			dict["Chat1MessageVoiceName"] = Chat1MessageVoiceName;
			dict["Chat2MessageVoiceName"] = Chat2MessageVoiceName;
			dict["Chat3MessageVoiceName"] = Chat3MessageVoiceName;
			dict["Chat4MessageVoiceName"] = Chat4MessageVoiceName;
			dict["Chat5MessageVoiceName"] = Chat5MessageVoiceName;
			dict["Chat6MessageVoiceName"] = Chat6MessageVoiceName;
			dict["AutoChat1MessageVoiceName"] = AutoChat1MessageVoiceName;
			dict["AutoChat2MessageVoiceName"] = AutoChat2MessageVoiceName;
			dict["AutoChat3MessageVoiceName"] = AutoChat3MessageVoiceName;
			dict["AutoChat4MessageVoiceName"] = AutoChat4MessageVoiceName;
			dict["AutoChat5MessageVoiceName"] = AutoChat5MessageVoiceName;
			dict["AutoChat6MessageVoiceName"] = AutoChat6MessageVoiceName;
			return dict;
		}
		#endregion

#region Clone
[UnityEngine.Scripting.Preserve]
public override DaoEntry Clone() {
	// The copy is rebuilt from ToDict, so it shares no guarded wrapper instance with this one; the
	// strings are shared, but they are immutable.
	return new GuardianMasterEntry (ToDict ());
}
#endregion

}
}
