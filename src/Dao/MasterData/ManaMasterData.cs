/*
 * Defines master-data tables for gacha animation lots, featured gacha cards, gacha halls and
 * guardians, plus a table of gacha hall text read from a FlatBuffers buffer. The dictionary-backed
 * entries are filled by Init, which parses each field from its string form. ToDict turns an entry
 * back into a dictionary with every numeric field widened to long. Clone and CloneRaw copy by
 * passing ToDict output to a constructor of the same type. The hall text table keeps the raw
 * buffer and builds entry objects and an ID-to-index map only on first use.
 */
namespace Mana.Dao.MasterData
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using TeldaRel;
    using TeldaRel.Transaction;
    using MIDEFEN.Repository;
    using UnityEngine.Scripting;

    /// <summary>
    /// Table of animation lot entries, built either from a list or from a dictionary.
    /// </summary>
    public class GachaAnimationLotMaster : MasterDaoBase<GachaAnimationLotMasterEntry> {
        public GachaAnimationLotMaster(IList list) : base(list) { }
        public GachaAnimationLotMaster(IDictionary dict) : base(dict) {}

        [Preserve]
        public override Dao CloneRaw() 
        {
            // Builds a new table from this table's dictionary form instead of returning this
            // instance.
            return new GachaAnimationLotMaster(this.ToDict());
        }
    }

    /// <summary>
    /// Row with an animation id, a rankup value and five rarity values.
    /// </summary>
    public class GachaAnimationLotMasterEntry : DaoEntry, ISchemaConvertible
    {
        public GachaAnimationLotMasterEntry() {}
        public GachaAnimationLotMasterEntry(IDictionary dict) : base(dict) {}


		public int AnimationId { get; protected set; }

		public int Rankup { get; protected set; }

		public uint Rarity1 { get; protected set; }

		public uint Rarity2 { get; protected set; }

		public uint Rarity3 { get; protected set; }

		public uint Rarity4 { get; protected set; }

		public uint Rarity5 { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }
        [Preserve]
        public override void Init(IDictionary dict)
        {
            // Each key must hold a non-null value whose text parses as the target type, or Init
            // throws; a stored long 7 becomes "7" and parses back to 7, and a negative number in a
            // uint field throws.
            base.ID = uint.Parse(dict["ID"].ToString());
            AnimationId = int.Parse(dict["AnimationId"].ToString());
            Rankup = int.Parse(dict["Rankup"].ToString());
            Rarity1 = uint.Parse(dict["Rarity1"].ToString());
            Rarity2 = uint.Parse(dict["Rarity2"].ToString());
            Rarity3 = uint.Parse(dict["Rarity3"].ToString());
            Rarity4 = uint.Parse(dict["Rarity4"].ToString());
            Rarity5 = uint.Parse(dict["Rarity5"].ToString());
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var tmpDict = new Dictionary<string, object>();
            // Every field, int or uint, fits in a long, so no value is lost, and Init reads it
            // back through ToString.
            tmpDict["ID"] = (long)this.ID;
            tmpDict["AnimationId"] = (long)this.AnimationId;
            tmpDict["Rankup"] = (long)this.Rankup;
            tmpDict["Rarity1"] = (long)this.Rarity1;
            tmpDict["Rarity2"] = (long)this.Rarity2;
            tmpDict["Rarity3"] = (long)this.Rarity3;
            tmpDict["Rarity4"] = (long)this.Rarity4;
            tmpDict["Rarity5"] = (long)this.Rarity5;
            return tmpDict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            // Copies by round-tripping through ToDict, so the clone gets its values from the
            // dictionary form rather than from this object.
            return new GachaAnimationLotMasterEntry(this.ToDict());
        }
    }

    public class GachaFeatureCardMaster : MasterDaoBase<GachaFeatureCardMasterEntry> {
        public GachaFeatureCardMaster(IList list) : base(list) { }
        public GachaFeatureCardMaster(IDictionary dict) : base(dict) {}

        [Preserve]
        public override Dao CloneRaw() 
        {
            return new GachaFeatureCardMaster(this.ToDict());
        }
    }

    /// <summary>
    /// Row linking a gacha id to a card id, with a display order and a free-text comment.
    /// </summary>
    public class GachaFeatureCardMasterEntry : DaoEntry, ISchemaConvertible
    {
        public GachaFeatureCardMasterEntry() {}
        public GachaFeatureCardMasterEntry(IDictionary dict) : base(dict) {}


		public uint GachaId { get; protected set; }

		public uint CardId { get; protected set; }

		public uint DispOrder { get; protected set; }

		public string Comment { get; protected set; }

        public void SchemaConvertion(string dataSchemaVersion, IDictionary dict)
        {
        }
        [Preserve]
        public override void Init(IDictionary dict)
        {
            base.ID = uint.Parse(dict["ID"].ToString());
            GachaId = uint.Parse(dict["GachaId"].ToString());
            CardId = uint.Parse(dict["CardId"].ToString());
            DispOrder = uint.Parse(dict["DispOrder"].ToString());
            // The "as string" cast sets Comment to null when the value is null or not a string,
            // instead of throwing like the numeric fields.
            Comment = dict["Comment"] as string;
        }

        [Preserve]
        public override IDictionary ToDict()
        {
            var tmpDict = new Dictionary<string, object>();
            tmpDict["ID"] = (long)this.ID;
            tmpDict["GachaId"] = (long)this.GachaId;
            tmpDict["CardId"] = (long)this.CardId;
            tmpDict["DispOrder"] = (long)this.DispOrder;
            // Comment is stored unchanged and may be null.
            tmpDict["Comment"] = this.Comment;
            return tmpDict;
        }

        [Preserve]
        public override DaoEntry Clone()
        {
            return new GachaFeatureCardMasterEntry(this.ToDict());
        }
    }

    public class GachaHallMaster : MasterDaoBase<GachaHallMasterEntry> {
        public GachaHallMaster(IList list) : base(list) { }
        public GachaHallMaster(IDictionary dict) : base(dict) {}

        [Preserve]
        public override Dao CloneRaw() 
        {
            return new GachaHallMaster(this.ToDict());
        }
    }

    /// <summary>
    /// Hall text table that reads entries straight from a FlatBuffers byte array instead of from a
    /// dictionary.
    /// </summary>
    public class GachaHallTextMaster: IFlatbuffersDao<GachaHallTextMasterEntry, uint> {
        /// <summary>
        /// Maps each entry ID to its index in the buffer vector; stays null until the first ID
        /// lookup.
        /// </summary>
        private Dictionary<uint, int> identityDict;
        private GachaHallTextMasterRaw master;
        /// <summary>
        /// Wrapper objects for every entry; stays null until Entries is read.
        /// </summary>
        private GachaHallTextMasterEntry[] entries;
        public GachaHallTextMaster (byte[] buffer) {
            // Only wraps the buffer here; no entry is read until a lookup or Entries needs it.
            master = GachaHallTextMasterRaw.GetRootAsGachaHallTextMasterRaw (new FlatBuffers.ByteBuffer (buffer));
        }

        /// <summary>
        /// Builds the ID map once and returns the same map on later calls.
        /// </summary>
        private Dictionary<uint, int> IdentityDict () {
            if (identityDict == null) {
                identityDict = CreateIdentityDictionary (master);
            }
            return identityDict;
        }

        public GachaHallTextMasterRaw Raw {
            get {
                return master;
            }
        }

        public GachaHallTextMasterEntry[] Entries {
            get {
                if (entries == null) {
                    // Creates every wrapper on the first read; later reads return the same array.
                    entries = new GachaHallTextMasterEntry[master.EntriesLength];
                    for (var i = 0; i < master.EntriesLength; i++) {
                        entries [i] = GachaHallTextMasterEntry.Create (master.GetEntries (i));
                    }
                }
                return entries;
            }
        }
        /// <summary>
        /// One reusable accessor is re-pointed at each index, and only its ID is read. If two
        /// entries share an ID, the later index overwrites the earlier, so lookups find the last
        /// one.
        /// </summary>
        private Dictionary<uint, int> CreateIdentityDictionary (GachaHallTextMasterRaw source) {
            var dict = new Dictionary<uint, int> ();
            var dummy = new GachaHallTextMasterRawEntry();
            for (var i = 0; i < source.EntriesLength; i++) {
                dict [source.GetEntries (dummy, i).ID] = i;
            }
            return dict;
        }

        public GachaHallTextMasterEntry GetEntry (uint id) {
            var index = 0;
            if (!IdentityDict ().TryGetValue (id, out index)) {
                return null;
            }
            // The cached wrapper is used only after Entries has been read. Before that, each call
            // creates a new wrapper, so two lookups of one ID can return different objects.
            if(this.entries != null && this.entries[index] != null) {
                return this.entries[index];
            }
            return GachaHallTextMasterEntry.Create (this.master.GetEntries (index));
        }

        /// <summary>
        /// Results follow the order of ids. Unknown ids are skipped, and an id given twice is
        /// returned twice.
        /// </summary>
        public IList<GachaHallTextMasterEntry> GetEntries (uint[] ids) {
            var list = new List<GachaHallTextMasterEntry> ();
            for (var i = 0; i < ids.Length; i++) {
                var tmpEntry = this.GetEntry (ids[i]);
                if(tmpEntry != null) {
                    list.Add (tmpEntry);
                }
            }
            return list;
        }

        public IList<GachaHallTextMasterEntry> GetAllEntries () {
            // Copies into a new list, which also forces every wrapper to be created.
            return this.Entries.ToList ();
        }

        /// <summary>
        /// Tests the predicate against every materialized entry and keeps the ones it accepts.
        /// </summary>
        public IList<GachaHallTextMasterEntry> GetAllMatchedEntries (Predicate<GachaHallTextMasterEntry> predicate) {
            return this.Entries.Where ((entry) => {
                return predicate.Invoke (entry);
            }).ToList ();
        }

        /// <summary>
        /// Checks only the ID map and creates no entry wrappers.
        /// </summary>
        public bool Exists (uint id) {
            return IdentityDict ().ContainsKey (id);
        }
    }

    /// <summary>
    /// Reads and builds the buffer's root table, whose only field is a vector of offsets to entry
    /// tables.
    /// </summary>
    public sealed class GachaHallTextMasterRaw : FlatBuffers.Table {
        public GachaHallTextMasterRaw () { }
        public static GachaHallTextMasterRaw GetRootAsGachaHallTextMasterRaw (FlatBuffers.ByteBuffer _bb) { return GetRootAsGachaHallTextMasterRaw (_bb, new GachaHallTextMasterRaw ()); }
        /// <summary>
        /// The int at the buffer position is the root table's offset relative to that position.
        /// </summary>
        public static GachaHallTextMasterRaw GetRootAsGachaHallTextMasterRaw (FlatBuffers.ByteBuffer _bb, GachaHallTextMasterRaw obj) { return (obj.__init (_bb.GetInt (_bb.Position) + _bb.Position, _bb)); }
        public GachaHallTextMasterRaw __init (int _i, FlatBuffers.ByteBuffer _bb) {
            bb_pos = _i;
            bb = _bb;
            return this;
        }

        public GachaHallTextMasterRawEntry GetEntries (int j) { return GetEntries (new GachaHallTextMasterRawEntry (), j); }
        /// <summary>
        /// Vtable offset 4 is field 0; when that field is absent this returns null. Elements are
        /// 4-byte offsets, so j = 2 reads the slot 8 bytes past the vector start and follows it to
        /// the entry.
        /// </summary>
        public GachaHallTextMasterRawEntry GetEntries (GachaHallTextMasterRawEntry obj, int j) { int o = __offset (4); return o != 0 ? obj.__init (__indirect (__vector (o) + j * 4), bb) : null; }
        /// <summary>
        /// Returns 0 when the field is absent, so loops over the entries do nothing.
        /// </summary>
        public int EntriesLength { get { int o = __offset (4); return o != 0 ? __vector_len (o) : 0; } }

        /// <summary>
        /// Runs each present entry's own check in turn.
        /// </summary>
        public override void Verify () {
            for (var i = 0; i < this.EntriesLength; i++) {
                var data = this.GetEntries (i);
			    if (data != null) data.Verify ();
            }
		}

        /// <summary>
        /// Starts a table with one field slot, stores the vector offset in it and ends the table,
        /// returning the table's offset.
        /// </summary>
        public static int CreateGachaHallTextMasterRaw (FlatBuffers.FlatBufferBuilder builder,
             int Entries = 0) {
            builder.StartObject (1);
            AddEntries (builder, Entries);
            return EndGachaHallTextMasterRaw (builder);
        }

        public static void StartGachaHallTextMasterRaw (FlatBuffers.FlatBufferBuilder builder) { builder.StartObject (1); }
        public static void AddEntries (FlatBuffers.FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset (0, EntriesOffset, 0); }
        /// <summary>
        /// Offsets are added last to first because the builder writes backward, so the finished
        /// vector keeps data's order.
        /// </summary>
        public static int CreateEntriesVector (FlatBuffers.FlatBufferBuilder builder, int[] data) { builder.StartVector (4, data.Length, 4); for (var i = data.Length - 1; i >= 0; i--) builder.AddOffset (data[i]); return builder.EndVector (); }
        public static void StartEntriesVector (FlatBuffers.FlatBufferBuilder builder, int numElems) { builder.StartVector (4, numElems, 4); }
        public static int EndGachaHallTextMasterRaw (FlatBuffers.FlatBufferBuilder builder) {
            int o = builder.EndObject ();
            return o;
        }
    }

    /// <summary>
    /// Table of guardian entries, built either from a list or from a dictionary.
    /// </summary>
    public class GuardianMaster : MasterDaoBase<GuardianMasterEntry> {
        public GuardianMaster(IList list) : base(list) { }
        public GuardianMaster(IDictionary dict) : base(dict) {}

        [Preserve]
        public override Dao CloneRaw() 
        {
            return new GuardianMaster(this.ToDict());
        }
    }
}
