/*
 * Holds one tutorial battle animation row, loaded from a string-keyed dictionary by Init and
 * written back by ToDict. Clone passes the ToDict output to the dictionary constructor. Numbers
 * are read by parsing each value's text, enum fields by parsing an int and casting it, and strings
 * by a plain type check. A few keys are required, and the rest fall back to zero, the enum's zero
 * value or null. ToDict always writes every key with values Init can parse.
 */
using TeldaRel.Transaction;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class TutorialBattleAnimationMasterEntry : DaoEntry, ISchemaConvertible
    {
        public TutorialBattleAnimationMasterEntry() : base()
        {
        }

        public TutorialBattleAnimationMasterEntry(IDictionary dict) : base(dict)
        {
        }

        public uint AnimationId { get; protected set; }
        public uint GroupId { get; protected set; }
        public Mana.Model.Tutorial.TutorialEventTrigger BattleTrigger { get; protected set; }
        public int TriggerTurnNum { get; protected set; }
        public uint TriggerParamId { get; protected set; }
        public Mana.Model.Tutorial.TutorialBackgroundType BackgroundType { get; protected set; }
        public Mana.Model.Battle.TutorialLimitModeType LimitModeType { get; protected set; }
        public string LimitModeDetailText { get; protected set; }
        public string VoiceName { get; protected set; }
        public Mana.Model.Tutorial.TutorialViewActionType ViewActionType1 { get; protected set; }
        public string ViewPositionText1 { get; protected set; }
        public uint ViewImageId1 { get; protected set; }
        public Mana.Model.Tutorial.TutorialViewActionType ViewActionType2 { get; protected set; }
        public string ViewPositionText2 { get; protected set; }
        public uint ViewImageId2 { get; protected set; }
        public Mana.Model.Tutorial.TutorialViewActionType ViewActionType3 { get; protected set; }
        public string ViewPositionText3 { get; protected set; }
        public uint ViewImageId3 { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // ID, AnimationId, GroupId, BattleTrigger and ViewActionType1 to 3 are required. A
            // missing or null value fails, and uint.Parse throws on text that is not a
            // non-negative number in range, so "-1" fails.
            ID = uint.Parse(dict["ID"].ToString());
            AnimationId = uint.Parse(dict["AnimationId"].ToString());
            GroupId = uint.Parse(dict["GroupId"].ToString());
            // The parsed int is cast without checking that it names a defined enum value.
            BattleTrigger = (Mana.Model.Tutorial.TutorialEventTrigger)(int.Parse(dict["BattleTrigger"].ToString()));
            // Optional numbers default to 0 when the key is missing or its value is null. For
            // example, a row without TriggerTurnNum gets 0, which ToDict then writes as 0L.
            TriggerTurnNum = dict.Contains("TriggerTurnNum") && dict["TriggerTurnNum"] != null ? int.Parse(dict["TriggerTurnNum"].ToString()) : default;
            TriggerParamId = dict.Contains("TriggerParamId") && dict["TriggerParamId"] != null ? uint.Parse(dict["TriggerParamId"].ToString()) : default;
            // An absent BackgroundType or LimitModeType becomes the enum value whose number is 0.
            BackgroundType = (Mana.Model.Tutorial.TutorialBackgroundType)(dict.Contains("BackgroundType") && dict["BackgroundType"] != null ? int.Parse(dict["BackgroundType"].ToString()) : default);
            LimitModeType = (Mana.Model.Battle.TutorialLimitModeType)(dict.Contains("LimitModeType") && dict["LimitModeType"] != null ? int.Parse(dict["LimitModeType"].ToString()) : default);
            // The as cast turns a value that is present but not a string into null rather than
            // throwing.
            LimitModeDetailText = dict.Contains("LimitModeDetailText") && dict["LimitModeDetailText"] != null ? dict["LimitModeDetailText"] as string : default;
            VoiceName = dict.Contains("VoiceName") && dict["VoiceName"] != null ? dict["VoiceName"] as string : default;
            // Unlike the other view fields, each ViewActionType is required and has no default.
            ViewActionType1 = (Mana.Model.Tutorial.TutorialViewActionType)(int.Parse(dict["ViewActionType1"].ToString()));
            ViewPositionText1 = dict.Contains("ViewPositionText1") && dict["ViewPositionText1"] != null ? dict["ViewPositionText1"] as string : default;
            ViewImageId1 = dict.Contains("ViewImageId1") && dict["ViewImageId1"] != null ? uint.Parse(dict["ViewImageId1"].ToString()) : default;
            ViewActionType2 = (Mana.Model.Tutorial.TutorialViewActionType)(int.Parse(dict["ViewActionType2"].ToString()));
            ViewPositionText2 = dict.Contains("ViewPositionText2") && dict["ViewPositionText2"] != null ? dict["ViewPositionText2"] as string : default;
            ViewImageId2 = dict.Contains("ViewImageId2") && dict["ViewImageId2"] != null ? uint.Parse(dict["ViewImageId2"].ToString()) : default;
            ViewActionType3 = (Mana.Model.Tutorial.TutorialViewActionType)(int.Parse(dict["ViewActionType3"].ToString()));
            ViewPositionText3 = dict.Contains("ViewPositionText3") && dict["ViewPositionText3"] != null ? dict["ViewPositionText3"] as string : default;
            ViewImageId3 = dict.Contains("ViewImageId3") && dict["ViewImageId3"] != null ? uint.Parse(dict["ViewImageId3"].ToString()) : default;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            // Unsigned and int fields are widened to long and enums converted to their int value;
            // Init reads both back by parsing their text.
            dict["ID"] = (long)ID;
            dict["AnimationId"] = (long)AnimationId;
            dict["GroupId"] = (long)GroupId;
            dict["BattleTrigger"] = (int)BattleTrigger;
            dict["TriggerTurnNum"] = (long)TriggerTurnNum;
            dict["TriggerParamId"] = (long)TriggerParamId;
            dict["BackgroundType"] = (int)BackgroundType;
            dict["LimitModeType"] = (int)LimitModeType;
            // Null strings are written as null values, which Init maps back to null.
            dict["LimitModeDetailText"] = LimitModeDetailText;
            dict["VoiceName"] = VoiceName;
            dict["ViewActionType1"] = (int)ViewActionType1;
            dict["ViewPositionText1"] = ViewPositionText1;
            dict["ViewImageId1"] = (long)ViewImageId1;
            dict["ViewActionType2"] = (int)ViewActionType2;
            dict["ViewPositionText2"] = ViewPositionText2;
            dict["ViewImageId2"] = (long)ViewImageId2;
            dict["ViewActionType3"] = (int)ViewActionType3;
            dict["ViewPositionText3"] = ViewPositionText3;
            dict["ViewImageId3"] = (long)ViewImageId3;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new TutorialBattleAnimationMasterEntry(ToDict());
        }
    }
}
