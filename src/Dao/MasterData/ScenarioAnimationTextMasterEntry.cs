/*
 * Holds scenario animation text rows in two forms. ScenarioAnimationTextMasterRaw and
 * ScenarioAnimationTextMasterRawEntry are FlatBuffers table readers that read their fields in
 * place from a ByteBuffer. ScenarioAnimationTextMasterEntry is a plain object that Create fills
 * from one raw entry. A reader starts at GetRootAs..., then walks the entries with EntriesLength
 * and GetEntries, and Verify walks the same path; the static Create/Start/Add/End methods write
 * the same layout with a FlatBufferBuilder. The file also defines ScheduleMaster, a
 * dictionary-backed master whose entries parse themselves from an IDictionary in Init and write
 * back in ToDict, which Clone and CloneRaw use to copy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mana.Dao;
using Mana.Dao.MasterData;
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// シナリオアニメーション テキストエントリー
    /// </summary>
    public class ScenarioAnimationTextMasterEntry : global::TeldaRel.Transaction.IDaoEntry, global::MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
    {
        /// <summary>
        /// ID(文字列)
        /// </summary>
        public string IDAsString => this.ID.ToString();

        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get; set; }

        /// <summary>
        /// イベント値1
        /// </summary>
        public string EventValue1 { get; set; }

        /// <summary>
        /// イベント値2
        /// </summary>
        public string EventValue2 { get; set; }

        /// <summary>
        /// イベント値3
        /// </summary>
        public string EventValue3 { get; set; }

        /// <summary>
        /// Copies the ID and the three event strings out of a buffer-backed raw entry, so the
        /// result holds only a uint and strings and keeps no reference to source or its ByteBuffer.
        /// A field missing from the buffer arrives as 0 for ID and null for a string.
        /// </summary>
        public static ScenarioAnimationTextMasterEntry Create(ScenarioAnimationTextMasterRawEntry source)
        {
            var entry = new ScenarioAnimationTextMasterEntry();

            entry.ID = source.ID;

            // An event value whose vtable slot is empty reads as null from the raw accessor and is
            // stored here as null; the same holds for EventValue2 and EventValue3 below.
            if (source.EventValue1 != null)
            {
                entry.EventValue1 = source.EventValue1;
            }
            else
            {
                entry.EventValue1 = null;
            }

            if (source.EventValue2 != null)
            {
                entry.EventValue2 = source.EventValue2;
            }
            else
            {
                entry.EventValue2 = null;
            }

            if (source.EventValue3 != null)
            {
                entry.EventValue3 = source.EventValue3;
            }
            else
            {
                entry.EventValue3 = null;
            }

            return entry;
        }
    }

    /// <summary>
    /// シナリオアニメーション テキスト
    /// </summary>
    public sealed class ScenarioAnimationTextMasterRaw : global::FlatBuffers.Table
    {
        /// <summary>
        /// Reads the root table: the int at the buffer's current Position is an offset relative to
        /// that Position, so a stored 12 at Position 0 puts the table at byte 12. This overload
        /// allocates a new reader on each call.
        /// </summary>
        public static ScenarioAnimationTextMasterRaw GetRootAsScenarioAnimationTextMasterRaw(global::FlatBuffers.ByteBuffer _bb) { return GetRootAsScenarioAnimationTextMasterRaw(_bb, new ScenarioAnimationTextMasterRaw()); }
        /// <summary>
        /// Re-points the caller's obj instead of allocating one, which lets a single reader be
        /// reused across buffers; the same obj is returned.
        /// </summary>
        public static ScenarioAnimationTextMasterRaw GetRootAsScenarioAnimationTextMasterRaw(global::FlatBuffers.ByteBuffer _bb, ScenarioAnimationTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        /// <summary>
        /// Sets bb_pos and bb, which every accessor reads relative to, so it must run before any
        /// field is read.
        /// </summary>
        public ScenarioAnimationTextMasterRaw __init(int _i, global::FlatBuffers.ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

        public ScenarioAnimationTextMasterRawEntry GetEntries(int j) { return GetEntries(new ScenarioAnimationTextMasterRawEntry(), j); }
        /// <summary>
        /// Entries sits in vtable slot 0, found at offset 4 (4 + 2 × slot). The vector stores
        /// 4-byte offsets, so element j lies j*4 bytes past the vector start, and __indirect
        /// follows that offset to the entry table. Returns null when the Entries field is absent. j
        /// is not range-checked here, so callers keep it within 0..EntriesLength-1.
        /// </summary>
        public ScenarioAnimationTextMasterRawEntry GetEntries(ScenarioAnimationTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
        /// <summary>
        /// Reads 0 when the Entries field is absent, so loops bounded by it run zero times.
        /// </summary>
        public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

        /// <summary>
        /// Call this method to validate that all values are correct.
        /// </summary>
        public override void Verify()
        {
            int arrayLength;

            // Visits every index below EntriesLength in order and has each entry that is present
            // read its own fields.
            for (arrayLength = 0; arrayLength < EntriesLength; ++arrayLength)
            {
                var item = GetEntries(arrayLength);
                if (item != null)
                {
                    item.Verify();
                }
            }
        }

        /// <summary>
        /// Entries is the offset returned by CreateEntriesVector or by a
        /// StartEntriesVector/EndVector pair. That vector must be finished before StartObject,
        /// because the builder cannot nest construction. Passing 0 matches the default, so the
        /// field is not written and EntriesLength reads back as 0.
        /// </summary>
        public static int CreateScenarioAnimationTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder, int Entries = 0)
        {
            builder.StartObject(1);
            AddEntries(builder, Entries);
            return EndScenarioAnimationTextMasterRaw(builder);
        }

        /// <summary>
        /// Step-by-step form of CreateScenarioAnimationTextMasterRaw: call Start, then AddEntries,
        /// then EndScenarioAnimationTextMasterRaw. The argument 1 is the number of field slots.
        /// </summary>
        public static void StartScenarioAnimationTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder) { builder.StartObject(1); }
        /// <summary>
        /// Slot 0 is stored at vtable offset 4, the offset that __offset(4) in GetEntries and
        /// EntriesLength looks up.
        /// </summary>
        public static void AddEntries(global::FlatBuffers.FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }

        /// <summary>
        /// Adds the elements from last to first because FlatBufferBuilder writes back to front. The
        /// finished vector then reads in data order, so data[0] comes back from GetEntries(0). Each
        /// element is a 4-byte offset aligned to 4.
        /// </summary>
        public static int CreateEntriesVector(global::FlatBuffers.FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (var i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
        /// <summary>
        /// After this the caller adds numElems offsets in reverse order and then calls the
        /// builder's EndVector.
        /// </summary>
        public static void StartEntriesVector(global::FlatBuffers.FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
        /// <summary>
        /// Closes the object begun by Start or StartObject and returns its offset, which can be
        /// used as the root or as an element of an entries vector.
        /// </summary>
        public static int EndScenarioAnimationTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder)
        {
            var o = builder.EndObject();
            return o;
        }

    }

    /// <summary>
    /// シナリオアニメーション テキストエントリー
    /// </summary>
    public sealed class ScenarioAnimationTextMasterRawEntry : global::FlatBuffers.Table
    {
        /// <summary>
        /// Same root-reading scheme as the table reader above, for a buffer whose root is a single
        /// entry instead of the table.
        /// </summary>
        public static ScenarioAnimationTextMasterRawEntry GetRootAsScenarioAnimationTextMasterRawEntry(global::FlatBuffers.ByteBuffer _bb) { return GetRootAsScenarioAnimationTextMasterRawEntry(_bb, new ScenarioAnimationTextMasterRawEntry()); }
        public static ScenarioAnimationTextMasterRawEntry GetRootAsScenarioAnimationTextMasterRawEntry(global::FlatBuffers.ByteBuffer _bb, ScenarioAnimationTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public ScenarioAnimationTextMasterRawEntry __init(int _i, global::FlatBuffers.ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0u; } }

        /// <summary>
        /// イベント値1
        /// </summary>
        public string EventValue1 { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
        /// <summary>
        /// イベント値2
        /// </summary>
        public string EventValue2 { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
        /// <summary>
        /// イベント値3
        /// </summary>
        public string EventValue3 { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }

        /// <summary>
        /// Call this method to validate that all values are correct.
        /// </summary>
        public override void Verify()
        {
            // Reads each field once through its accessor: ID from slot 0 at vtable offset 4, and
            // EventValue1–3 from slots 1–3 at offsets 6, 8 and 10. An absent field yields 0 or
            // null.
            var storageVariableID = this.ID;
            var storageVariableEventValue1 = this.EventValue1;
            var storageVariableEventValue2 = this.EventValue2;
            var storageVariableEventValue3 = this.EventValue3;
        }

        /// <summary>
        /// The int parameters are offsets of strings already written with the builder; they must
        /// exist before StartObject, because the builder cannot write a string inside an open
        /// object. A 0 offset, or an ID of 0, equals the default, so that field is left out and
        /// reads back as null or 0. Fields are added from slot 3 down to slot 0; the slot number,
        /// not the call order, decides where a field is found.
        /// </summary>
        public static int CreateScenarioAnimationTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder, uint ID = 0, int EventValue1 = 0, int EventValue2 = 0, int EventValue3 = 0)
        {
            builder.StartObject(4);
            AddEventValue3(builder, EventValue3);
            AddEventValue2(builder, EventValue2);
            AddEventValue1(builder, EventValue1);
            AddID(builder, ID);
            return EndScenarioAnimationTextMasterRawEntry(builder);
        }

        /// <summary>
        /// 4 is the slot count. Follow this with the Add methods and then
        /// EndScenarioAnimationTextMasterRawEntry.
        /// </summary>
        public static void StartScenarioAnimationTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder) { builder.StartObject(4); }
        /// <summary>
        /// Slots 0–3 used by these Add methods map to the vtable offsets 4, 6, 8 and 10 that the
        /// accessors read.
        /// </summary>
        public static void AddID(global::FlatBuffers.FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
        public static void AddEventValue1(global::FlatBuffers.FlatBufferBuilder builder, int EventValue1Offset) { builder.AddOffset(1, EventValue1Offset, 0); }
        public static void AddEventValue2(global::FlatBuffers.FlatBufferBuilder builder, int EventValue2Offset) { builder.AddOffset(2, EventValue2Offset, 0); }
        public static void AddEventValue3(global::FlatBuffers.FlatBufferBuilder builder, int EventValue3Offset) { builder.AddOffset(3, EventValue3Offset, 0); }
        public static int EndScenarioAnimationTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder)
        {
            var o = builder.EndObject();
            return o;
        }

    }
    /// <summary>
    /// Collection of ScheduleMasterEntry rows, built by MasterDaoBase from either a list or a
    /// dictionary.
    /// </summary>
    public class ScheduleMaster : global::TeldaRel.Transaction.MasterDaoBase<ScheduleMasterEntry>
    {
        public ScheduleMaster(global::System.Collections.IList    list) : base(list) { }
        public ScheduleMaster(global::System.Collections.IDictionary dict) : base(dict) { }
        [global::UnityEngine.Scripting.Preserve]
        public override global::TeldaRel.Transaction.Dao CloneRaw()
        {
            // Copies by turning this master into a dictionary and building a new instance from it.
            return new ScheduleMaster(this.ToDict());
        }

    }

    public  class ScheduleMasterEntry : global::TeldaRel.Transaction.DaoEntry , global::TeldaRel.Transaction.ISchemaConvertible
    {
        public ScheduleMasterEntry () : base ( ) { }
        public ScheduleMasterEntry (global::System.Collections.IDictionary dict) : base(dict) { }
        public string						Title { get; protected set; }
        public int     						OpenedAt { get; protected set; }
        public int     						ClosedAt { get; protected set; }
        public global::Mana.Model.Schedule.ScheduleRepeatKind RepeatKind { get; protected set; }
        public global::Mana.Model.Schedule.ScheduleRepeatDayOfWeek RepeatWeekly { get; protected set; }
        public int     						RepeatDailyOpenAt { get; protected set; }
        public int     						RepeatDailyCloseAt { get; protected set; }


        public void SchemaConvertion(string dataSchemaVersion , global::System.Collections.IDictionary dict)
        {
        }

        [global::UnityEngine.Scripting.Preserve]
        public override void Init(global::System.Collections.IDictionary dict)
        {
            // ID is required: if it is missing or null, the ToString call fails, and a value
            // outside 0..4294967295 makes uint.Parse throw. Parsing the text form accepts either a
            // string or a boxed number; for example, the long 42 written by ToDict becomes "42"
            // and then 42.
            this.ID = uint.Parse(dict["ID"].ToString());
            // Each optional field gives null (Title) or 0 (the ints) when its key is missing or
            // its value is null; a Title value that is not a string also gives null.
            this.Title					= dict.Contains("Title") ?		dict["Title"] != null ? 		dict["Title"] as string :						null : null;
            // int.Parse throws OverflowException above 2147483647, even though ToDict stores these
            // values as long.
            this.OpenedAt				= dict.Contains("OpenedAt") ?		dict["OpenedAt"] != null ? 		int.Parse(dict["OpenedAt"].ToString()) :		0    : 0;
            this.ClosedAt				= dict.Contains("ClosedAt") ?		dict["ClosedAt"] != null ? 		int.Parse(dict["ClosedAt"].ToString()) :		0    : 0;
            // Enum values are parsed as int and cast without a defined-value check, so any int
            // becomes an enum value; a missing or null value becomes the member with value 0.
            this.RepeatKind				= (global::Mana.Model.Schedule.ScheduleRepeatKind) (			   dict.Contains("RepeatKind") ?			dict["RepeatKind"] != null ? 			int.Parse(dict["RepeatKind"].ToString()) :			0    : 0);
            this.RepeatWeekly			= (global::Mana.Model.Schedule.ScheduleRepeatDayOfWeek) (			   dict.Contains("RepeatWeekly") ?			dict["RepeatWeekly"] != null ? 			int.Parse(dict["RepeatWeekly"].ToString()) :			0    : 0);
            this.RepeatDailyOpenAt		= dict.Contains("RepeatDailyOpenAt") ?		dict["RepeatDailyOpenAt"] != null ? 		int.Parse(dict["RepeatDailyOpenAt"].ToString()) :		0    : 0;
            this.RepeatDailyCloseAt		= dict.Contains("RepeatDailyCloseAt") ?		dict["RepeatDailyCloseAt"] != null ? 		int.Parse(dict["RepeatDailyCloseAt"].ToString()) :		0    : 0;
        }

        [global::UnityEngine.Scripting.Preserve]
        public override global::System.Collections.IDictionary ToDict()
        {
            // Writes ints as long, enums as int and Title as is, possibly null. Init reads every
            // one of these back through ToString, so Clone keeps all values.
            var dict = new global::System.Collections.Generic.Dictionary<string, object>();
            dict["ID"] = (long) this.ID;
            dict["Title"] = this.Title;
            dict["OpenedAt"] = (long) this.OpenedAt;
            dict["ClosedAt"] = (long) this.ClosedAt;
            dict["RepeatKind"] = (int) this.RepeatKind;
            dict["RepeatWeekly"] = (int) this.RepeatWeekly;
            dict["RepeatDailyOpenAt"] = (long) this.RepeatDailyOpenAt;
            dict["RepeatDailyCloseAt"] = (long) this.RepeatDailyCloseAt;
            return dict;
        }

        [global::UnityEngine.Scripting.Preserve]
        public override DaoEntry Clone()
        {
            // Copies by sending ToDict output through the dictionary constructor and Init.
            return new ScheduleMasterEntry(this.ToDict());
        }
    }
}
