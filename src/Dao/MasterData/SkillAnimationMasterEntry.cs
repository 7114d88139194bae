/*
 * Loads skill animation rows. SkillAnimationMaster is the MasterDaoBase collection of
 * SkillAnimationMasterEntry, built from a list or a dictionary. Each entry fills itself from an
 * IDictionary in Init and writes its values back with ToDict, and Clone and CloneRaw copy by
 * sending ToDict output through Init again. ReturnShot, ReturnHit, CutIn and CutInPositionType
 * fall back to null or 0 when missing; the other position types, ShotType, HitTiming, ReverseShot
 * and ReverseHit are parsed without a presence check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Dao;
using Mana.Dao.MasterData;
using Mana.Model.SkillAnimation;
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    public class SkillAnimationMaster : global::TeldaRel.Transaction.MasterDaoBase<SkillAnimationMasterEntry>
    {
        public SkillAnimationMaster(global::System.Collections.IList    list) : base(list) { }
        public SkillAnimationMaster(global::System.Collections.IDictionary dict) : base(dict) { }
        [global::UnityEngine.Scripting.Preserve]
        public override global::TeldaRel.Transaction.Dao CloneRaw()
        {
            // Copies by round-tripping this master through ToDict into a new instance.
            return new SkillAnimationMaster(this.ToDict());
        }

    }

    public  class SkillAnimationMasterEntry : global::TeldaRel.Transaction.DaoEntry , global::TeldaRel.Transaction.ISchemaConvertible
    {
        public SkillAnimationMasterEntry () : base ( ) { }
        public SkillAnimationMasterEntry (global::System.Collections.IDictionary dict) : base(dict) { }
        public string						Trigger { get; protected set; }
        public string						Launch { get; protected set; }
        public string						Shot { get; protected set; }
        public string						Hit { get; protected set; }
        public string						ReturnShot { get; protected set; }
        public string						ReturnHit { get; protected set; }
        public string						CutIn { get; protected set; }
        public global::Mana.Model.SkillAnimation.PositionType TriggerPositionType { get; protected set; }
        public global::Mana.Model.SkillAnimation.PositionType CutInPositionType { get; protected set; }
        public global::Mana.Model.SkillAnimation.PositionType LaunchPositionType { get; protected set; }
        public global::Mana.Model.SkillAnimation.PositionType ShotPositionType { get; protected set; }
        public global::Mana.Model.SkillAnimation.PositionType HitPositionType { get; protected set; }
        public int     						HitTiming { get; protected set; }
        public global::Mana.Model.SkillAnimation.ShotType ShotType { get; protected set; }
        public int     						ReverseShot { get; protected set; }
        public int     						ReverseHit { get; protected set; }


        public void SchemaConvertion(string dataSchemaVersion , global::System.Collections.IDictionary dict)
        {
        }

        [global::UnityEngine.Scripting.Preserve]
        public override void Init(global::System.Collections.IDictionary dict)
        {
            // The ID is parsed from its text form, so both a long from ToDict and a string work; a
            // missing or null ID makes ToString fail.
            this.ID = uint.Parse(dict["ID"].ToString());
            // as string gives null for a null or non-string value rather than throwing; the same
            // applies to Launch, Shot and Hit.
            this.Trigger				= dict["Trigger"] as string;
            this.Launch					= dict["Launch"] as string;
            this.Shot					= dict["Shot"] as string;
            this.Hit					= dict["Hit"] as string;
            this.ReturnShot				= dict.Contains("ReturnShot") ?		dict["ReturnShot"] != null ? 		dict["ReturnShot"] as string :						null : null;
            this.ReturnHit				= dict.Contains("ReturnHit") ?		dict["ReturnHit"] != null ? 		dict["ReturnHit"] as string :						null : null;
            this.CutIn					= dict.Contains("CutIn") ?		dict["CutIn"] != null ? 		dict["CutIn"] as string :						null : null;
            // byte.Parse limits position and shot types to 0..255, and 256 throws
            // OverflowException. The byte is cast to the enum without checking that the value is
            // defined.
            this.TriggerPositionType	= (global::Mana.Model.SkillAnimation.PositionType)	byte.Parse(dict["TriggerPositionType"].ToString());
            // Unlike the other position types, CutInPositionType is optional: a missing or null
            // value becomes the enum member with value 0.
            this.CutInPositionType		= (global::Mana.Model.SkillAnimation.PositionType)	(dict.Contains("CutInPositionType") ?		dict["CutInPositionType"] != null ? 		byte.Parse(dict["CutInPositionType"].ToString()) :		0    : 0);
            this.LaunchPositionType		= (global::Mana.Model.SkillAnimation.PositionType)	byte.Parse(dict["LaunchPositionType"].ToString());
            this.ShotPositionType		= (global::Mana.Model.SkillAnimation.PositionType)	byte.Parse(dict["ShotPositionType"].ToString());
            this.HitPositionType		= (global::Mana.Model.SkillAnimation.PositionType)	byte.Parse(dict["HitPositionType"].ToString());
            // HitTiming, ReverseShot and ReverseHit must be present and must parse as int.
            this.HitTiming				= int.Parse(dict["HitTiming"].ToString());
            this.ShotType				= (global::Mana.Model.SkillAnimation.ShotType)	byte.Parse(dict["ShotType"].ToString());
            this.ReverseShot			= int.Parse(dict["ReverseShot"].ToString());
            this.ReverseHit				= int.Parse(dict["ReverseHit"].ToString());
        }

        [global::UnityEngine.Scripting.Preserve]
        public override global::System.Collections.IDictionary ToDict()
        {
            // Writes enums as byte and ints as long, matching what Init parses, so Clone
            // round-trips every value; for example, ShotType 3 becomes (byte)3, then "3", then 3
            // again.
            var dict = new global::System.Collections.Generic.Dictionary<string, object>();
            dict["ID"] = (long) this.ID;
            dict["Trigger"] = this.Trigger;
            dict["Launch"] = this.Launch;
            dict["Shot"] = this.Shot;
            dict["Hit"] = this.Hit;
            dict["ReturnShot"] = this.ReturnShot;
            dict["ReturnHit"] = this.ReturnHit;
            dict["CutIn"] = this.CutIn;
            dict["TriggerPositionType"] = (byte) this.TriggerPositionType;
            dict["CutInPositionType"] = (byte) this.CutInPositionType;
            dict["LaunchPositionType"] = (byte) this.LaunchPositionType;
            dict["ShotPositionType"] = (byte) this.ShotPositionType;
            dict["HitPositionType"] = (byte) this.HitPositionType;
            dict["HitTiming"] = (long) this.HitTiming;
            dict["ShotType"] = (byte) this.ShotType;
            dict["ReverseShot"] = (long) this.ReverseShot;
            dict["ReverseHit"] = (long) this.ReverseHit;
            return dict;
        }

        [global::UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            // Copies by passing ToDict output through the dictionary constructor.
            return new SkillAnimationMasterEntry(this.ToDict());
        }
    }
}
