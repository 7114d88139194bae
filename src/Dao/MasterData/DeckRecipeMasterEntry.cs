/*
 * One deck recipe row that Init reads from a dictionary and ToDict writes back; Clone reuses that
 * output to build a copy. The setters are protected, so outside subclasses only Init sets the
 * values.
 */
namespace Mana.Dao.MasterData
{
    using TeldaRel.Transaction;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine.Scripting;

    public class DeckRecipeMasterEntry : DaoEntry, ISchemaConvertible
    {
        public DeckRecipeMasterEntry() { }

        public DeckRecipeMasterEntry(IDictionary dict) : base(dict) { }

        public uint[] CardStatusIds { get; protected set; }

        public uint AllianceId { get; protected set; }

        public uint GuardianId { get; protected set; }

        public uint FeaturedCardId { get; protected set; }

        public uint LabelId1 { get; protected set; }

        public uint LabelId2 { get; protected set; }

        public uint LabelId3 { get; protected set; }

        public Model.Deck.Recipe.UserType UserType { get; protected set; }

        public string OpenedAt { get; protected set; }

        public string ClosedAt { get; protected set; }


        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict) { }

        [Preserve]
        public override void Init(IDictionary dict)
        {
            // ID, AllianceId, GuardianId, FeaturedCardId and UserType are required: a null or
            // non-numeric value throws.
            ID = uint.Parse(dict["ID"].ToString());
            // An absent or null value gives a null array. Otherwise each item is parsed through
            // ToString, so both longs and numeric strings work: ["5", 7] gives {5, 7}.
            CardStatusIds = dict.Contains("CardStatusIds")
                ? (dict["CardStatusIds"] == null
                    ? null
                    : ((IList)dict["CardStatusIds"]).OfType<object>().Select(___ => ___ == null ? 0u : uint.Parse(___.ToString())).ToArray())
                : null;
            AllianceId = uint.Parse(dict["AllianceId"].ToString());
            GuardianId = uint.Parse(dict["GuardianId"].ToString());
            FeaturedCardId = uint.Parse(dict["FeaturedCardId"].ToString());
            // Each label ID is optional: absent or null yields 0.
            LabelId1 = dict.Contains("LabelId1")
                ? (dict["LabelId1"] == null
                    ? 0u
                    : uint.Parse(dict["LabelId1"].ToString())) : 0;
            LabelId2 = dict.Contains("LabelId2")
                ? (dict["LabelId2"] == null
                    ? 0u
				    : uint.Parse(dict["LabelId2"].ToString())) : 0;
            LabelId3 = dict.Contains("LabelId3")
                ? (dict["LabelId3"] == null
                    ? 0u
				    : uint.Parse(dict["LabelId3"].ToString())) : 0;
            // Any integer is accepted, because the enum cast does not check that the value is a
            // defined member.
            UserType = (Model.Deck.Recipe.UserType)(int.Parse(dict["UserType"].ToString()));
            // The as cast turns a non-string value into null rather than throwing.
            OpenedAt = dict.Contains("OpenedAt") ? (dict["OpenedAt"] == null ? null : dict["OpenedAt"] as string) : null;
            ClosedAt = dict.Contains("ClosedAt") ? (dict["ClosedAt"] == null ? null : dict["ClosedAt"] as string) : null;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var dict = new Dictionary<string, object>();
            dict["ID"] = (long)ID;
            // Written as long values, which Init parses back through ToString.
            dict["CardStatusIds"] = CardStatusIds == null ? null : CardStatusIds.Select(___ => (long)___).ToArray();
            dict["AllianceId"] = (long)AllianceId;
            dict["GuardianId"] = (long)GuardianId;
            dict["FeaturedCardId"] = (long)FeaturedCardId;
            // Label IDs are always written, 0 included, so a re-read sees the same values Init
            // produced from absent keys.
            dict["LabelId1"] = (long)LabelId1;
            dict["LabelId2"] = (long)LabelId2;
            dict["LabelId3"] = (long)LabelId3;
            // Written as an int, so Init's int.Parse restores the same enum value.
            dict["UserType"] = (int)UserType;
            dict["OpenedAt"] = OpenedAt;
            dict["ClosedAt"] = ClosedAt;
            return dict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new DeckRecipeMasterEntry(ToDict());
        }
    }
}
