/*
 * Holds one story stage row: its world, stage type, CPU battle, display order, gating stage IDs,
 * two reward slots, win and lose character IDs, an info image, and start and end date strings.
 * Init parses a dictionary with ID, WorldId, StageType and DisplayOrder required and most other
 * fields defaulting to 0 or null. ToDict writes every field back, with numbers widened to long and
 * enums stored as int, and Clone copies an entry by feeding that output to the dictionary
 * constructor. Reward counts and item IDs use GuardProperty wrapper types instead of plain
 * numbers.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TeldaRel.Transaction;
using UnityEngine.Scripting;
using Mana.Model.Story;

namespace Mana.Dao.MasterData
{
    public class StoryStageMasterEntry : DaoEntry, ISchemaConvertible
    {
        public StoryStageMasterEntry()
        {
            // The parameterless constructor starts every reward count and item ID as a
            // default-constructed guard value, so each holds a value before any Init call.
            this.RewardNum1 = new GuardProperty.GuardInt();
            this.RewardItemId1 = new GuardProperty.GuardUint();
            this.RewardNum2 = new GuardProperty.GuardInt();
            this.RewardItemId2 = new GuardProperty.GuardUint();
        }

        public StoryStageMasterEntry(IDictionary dict) : base(dict)
        {
        }

        public uint WorldId { get; protected set; }
        public StageType StageType { get; protected set; }
        public uint CpuBattleId { get; protected set; }
        public string StageTypeDescription { get; protected set; }
        public int DisplayOrder { get; protected set; }
        public uint[] LockConditionStageIds { get; protected set; }
        public StoryRewardType RewardType1 { get; protected set; }
        public GuardProperty.GuardInt RewardNum1 { get; protected set; }
        public GuardProperty.GuardUint RewardItemId1 { get; protected set; }
        public StoryRewardType RewardType2 { get; protected set; }
        public GuardProperty.GuardInt RewardNum2 { get; protected set; }
        public GuardProperty.GuardUint RewardItemId2 { get; protected set; }
        public uint WinCharacterId { get; protected set; }
        public uint LoseCharacterId { get; protected set; }
        public uint InfoImageId { get; protected set; }
        public string StartDate { get; protected set; }
        public string EndDate { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            base.ID = uint.Parse(dict["ID"].ToString());
            this.WorldId = uint.Parse(dict["WorldId"].ToString());
            // StageType is parsed as an int and cast with no range check, so a number with no
            // named member still yields an enum value; 99 gives (StageType)99.
            this.StageType = (StageType)int.Parse(dict["StageType"].ToString());
            // A missing or null CpuBattleId gives 0; the same pattern sets WinCharacterId,
            // LoseCharacterId and InfoImageId.
            this.CpuBattleId = dict.Contains("CpuBattleId") ? dict["CpuBattleId"] != null ? uint.Parse(dict["CpuBattleId"].ToString()) : (uint)0 : (uint)0;
            // No Contains check is made here, unlike the optional fields, but as string still
            // gives null for a missing key or a non-string value.
            this.StageTypeDescription = dict["StageTypeDescription"] as string;
            this.DisplayOrder = int.Parse(dict["DisplayOrder"].ToString());
            // Elements are parsed one by one through their text, with null elements turned into 0,
            // so [4, null] gives {4, 0}. A missing key or a null list leaves the array null.
            this.LockConditionStageIds = dict.Contains("LockConditionStageIds") ? dict["LockConditionStageIds"] != null ? ((IList)dict["LockConditionStageIds"]).OfType<object>().Select<object, uint>(_ => _ != null ? uint.Parse(_.ToString()) : (uint)0).ToArray() : null : null;
            // A missing or null reward type becomes (StoryRewardType)0.
            this.RewardType1 = (StoryRewardType)(dict.Contains("RewardType1") ? dict["RewardType1"] != null ? int.Parse(dict["RewardType1"].ToString()) : 0 : 0);
            // Reward values are parsed from their text by the guard type's own Parse. A missing or
            // null value gets a new default guard instance, as in the parameterless constructor.
            this.RewardNum1 = dict.Contains("RewardNum1") ? dict["RewardNum1"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum1"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
            this.RewardItemId1 = dict.Contains("RewardItemId1") ? dict["RewardItemId1"] != null ? GuardProperty.GuardUint.Parse(dict["RewardItemId1"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
            this.RewardType2 = (StoryRewardType)(dict.Contains("RewardType2") ? dict["RewardType2"] != null ? int.Parse(dict["RewardType2"].ToString()) : 0 : 0);
            this.RewardNum2 = dict.Contains("RewardNum2") ? dict["RewardNum2"] != null ? GuardProperty.GuardInt.Parse(dict["RewardNum2"].ToString()) : new GuardProperty.GuardInt() : new GuardProperty.GuardInt();
            this.RewardItemId2 = dict.Contains("RewardItemId2") ? dict["RewardItemId2"] != null ? GuardProperty.GuardUint.Parse(dict["RewardItemId2"].ToString()) : new GuardProperty.GuardUint() : new GuardProperty.GuardUint();
            this.WinCharacterId = dict.Contains("WinCharacterId") ? dict["WinCharacterId"] != null ? uint.Parse(dict["WinCharacterId"].ToString()) : (uint)0 : (uint)0;
            this.LoseCharacterId = dict.Contains("LoseCharacterId") ? dict["LoseCharacterId"] != null ? uint.Parse(dict["LoseCharacterId"].ToString()) : (uint)0 : (uint)0;
            this.InfoImageId = dict.Contains("InfoImageId") ? dict["InfoImageId"] != null ? uint.Parse(dict["InfoImageId"].ToString()) : (uint)0 : (uint)0;
            this.StartDate = dict.Contains("StartDate") ? dict["StartDate"] != null ? dict["StartDate"] as string : null : null;
            this.EndDate = dict.Contains("EndDate") ? dict["EndDate"] != null ? dict["EndDate"] as string : null : null;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var joined = new Dictionary<string, object>();
            joined["ID"] = (long)this.ID;
            joined["WorldId"] = (long)this.WorldId;
            // The enum is stored as int while numeric fields are boxed as long; Init parses both
            // through ToString, so either form reads back.
            joined["StageType"] = (int)this.StageType;
            joined["CpuBattleId"] = (long)this.CpuBattleId;
            joined["StageTypeDescription"] = this.StageTypeDescription;
            joined["DisplayOrder"] = (long)this.DisplayOrder;
            joined["LockConditionStageIds"] = this.LockConditionStageIds != null ? this.LockConditionStageIds.Select(_ => (long)_).ToArray() : null;
            joined["RewardType1"] = (int)this.RewardType1;
            // The guard values reach long through a conversion operator declared on the guard
            // types.
            joined["RewardNum1"] = (long)this.RewardNum1;
            joined["RewardItemId1"] = (long)this.RewardItemId1;
            joined["RewardType2"] = (int)this.RewardType2;
            joined["RewardNum2"] = (long)this.RewardNum2;
            joined["RewardItemId2"] = (long)this.RewardItemId2;
            joined["WinCharacterId"] = (long)this.WinCharacterId;
            joined["LoseCharacterId"] = (long)this.LoseCharacterId;
            joined["InfoImageId"] = (long)this.InfoImageId;
            joined["StartDate"] = this.StartDate;
            joined["EndDate"] = this.EndDate;
            return joined;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new StoryStageMasterEntry(this.ToDict());
        }
    }
}
