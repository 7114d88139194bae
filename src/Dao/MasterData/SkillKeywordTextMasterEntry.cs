/*
 * Reads skill keyword text rows from FlatBuffers. SkillKeywordTextMasterRaw is the root table
 * holding a vector of SkillKeywordTextMasterRawEntry, each with an ID, Name and Description read
 * in place from a ByteBuffer, and SkillKeywordTextMasterEntry.Create copies one raw entry into a
 * plain object. Readers start with GetRootAs..., then use EntriesLength and GetEntries, and Verify
 * walks the same path. The static Create/Start/Add/End methods build this layout with a
 * FlatBufferBuilder; strings and the entries vector must be finished before their enclosing object
 * is started.
 */
using Mana.Dao;
using Mana.Dao.MasterData;
using TeldaRel.Transaction;
using FlatBuffers;
using UnityEngine;
using UnityEngine.Scripting;

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// スキルキーワード テキストエントリー
    /// </summary>
    public class SkillKeywordTextMasterEntry : global::TeldaRel.Transaction.IDaoEntry, global::MIDEFEN.Repository.IFlatbuffersDaoEntry<uint>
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
        /// キーワード名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 説明文
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Copies ID, Name and Description out of the raw entry, decoding the strings now, so the
        /// result keeps no reference to the buffer. Fields absent from the buffer arrive as 0 or
        /// null.
        /// </summary>
        public static SkillKeywordTextMasterEntry Create(SkillKeywordTextMasterRawEntry source)
        {
            return new SkillKeywordTextMasterEntry
            {
                ID = source.ID,
                Name = source.Name,
                Description = source.Description,
            };
        }
    }

    /// <summary>
    /// スキルキーワード テキスト
    /// </summary>
    public sealed class SkillKeywordTextMasterRaw : global::FlatBuffers.Table
    {
        /// <summary>
        /// The int at the buffer's Position is the root offset relative to that Position; this
        /// overload allocates a new reader.
        /// </summary>
        public static SkillKeywordTextMasterRaw GetRootAsSkillKeywordTextMasterRaw(global::FlatBuffers.ByteBuffer _bb) { return GetRootAsSkillKeywordTextMasterRaw(_bb, new SkillKeywordTextMasterRaw()); }
        /// <summary>
        /// Re-points the caller's obj instead of allocating a new reader, and returns that same
        /// obj.
        /// </summary>
        public static SkillKeywordTextMasterRaw GetRootAsSkillKeywordTextMasterRaw(global::FlatBuffers.ByteBuffer _bb, SkillKeywordTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        /// <summary>
        /// Must run before any accessor, because every field is read relative to bb_pos in bb.
        /// </summary>
        public SkillKeywordTextMasterRaw __init(int _i, global::FlatBuffers.ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

        public SkillKeywordTextMasterRawEntry GetEntries(int j) { return GetEntries(new SkillKeywordTextMasterRawEntry(), j); }
        /// <summary>
        /// Entries is vtable slot 0 at offset 4. Element j is a 4-byte offset j*4 bytes past the
        /// vector start, and __indirect follows it to the entry table. Returns null when Entries is
        /// absent; j is expected to stay within 0..EntriesLength-1.
        /// </summary>
        public SkillKeywordTextMasterRawEntry GetEntries(SkillKeywordTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
        /// <summary>
        /// Reads 0 when the Entries field is absent.
        /// </summary>
        public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

        /// <summary>
        /// Call this method to validate that all values are correct.
        /// </summary>
        public override void Verify()
        {
            int arrayLength;

            // Visits every index below EntriesLength and has each entry that is present read its
            // own fields.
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
        /// Entries must be a vector offset finished before this starts the object; 0 equals the
        /// default, so the field is left out and EntriesLength reads back as 0.
        /// </summary>
        public static int CreateSkillKeywordTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder, int Entries = 0)
        {
            builder.StartObject(1);
            AddEntries(builder, Entries);
            return EndSkillKeywordTextMasterRaw(builder);
        }

        /// <summary>
        /// Step-by-step form: Start, AddEntries, then EndSkillKeywordTextMasterRaw, with 1 field
        /// slot.
        /// </summary>
        public static void StartSkillKeywordTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder) { builder.StartObject(1); }
        public static void AddEntries(global::FlatBuffers.FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }

        /// <summary>
        /// Adds offsets from last to first because the builder writes back to front, so data[0]
        /// later comes back from GetEntries(0).
        /// </summary>
        public static int CreateEntriesVector(global::FlatBuffers.FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (var i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
        /// <summary>
        /// The caller then adds numElems offsets in reverse order and finishes with the builder's
        /// EndVector.
        /// </summary>
        public static void StartEntriesVector(global::FlatBuffers.FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
        /// <summary>
        /// Returns the finished table's offset, for use as the buffer root.
        /// </summary>
        public static int EndSkillKeywordTextMasterRaw(global::FlatBuffers.FlatBufferBuilder builder)
        {
            var o = builder.EndObject();
            return o;
        }

    }

    /// <summary>
    /// スキルキーワード テキストエントリー
    /// </summary>
    public sealed class SkillKeywordTextMasterRawEntry : global::FlatBuffers.Table
    {
        /// <summary>
        /// Same root reading as the table above, for a buffer whose root is a single entry; the
        /// __init overload sets the position every accessor reads from.
        /// </summary>
        public static SkillKeywordTextMasterRawEntry GetRootAsSkillKeywordTextMasterRawEntry(global::FlatBuffers.ByteBuffer _bb) { return GetRootAsSkillKeywordTextMasterRawEntry(_bb, new SkillKeywordTextMasterRawEntry()); }
        public static SkillKeywordTextMasterRawEntry GetRootAsSkillKeywordTextMasterRawEntry(global::FlatBuffers.ByteBuffer _bb, SkillKeywordTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public SkillKeywordTextMasterRawEntry __init(int _i, global::FlatBuffers.ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

        /// <summary>
        /// ID
        /// </summary>
        public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0u; } }

        /// <summary>
        /// キーワード名
        /// </summary>
        public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
        /// <summary>
        /// 説明文
        /// </summary>
        public string Description { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

        /// <summary>
        /// Call this method to validate that all values are correct.
        /// </summary>
        public override void Verify()
        {
            // Reads each field once: ID from offset 4, Name from offset 6 and Description from
            // offset 8, getting 0 or null for any field that is absent.
            var storageVariableID = this.ID;
            var storageVariableName = this.Name;
            var storageVariableDescription = this.Description;
        }

        /// <summary>
        /// Name and Description are offsets of strings already written to the builder before this
        /// call. A 0 offset, or an ID of 0, matches the default and is not stored, so it reads back
        /// as null or 0; the slot number decides where a field is found, not the order of the Add
        /// calls.
        /// </summary>
        public static int CreateSkillKeywordTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder, uint ID = 0, int Name = 0, int Description = 0)
        {
            builder.StartObject(3);
            AddDescription(builder, Description);
            AddName(builder, Name);
            AddID(builder, ID);
            return EndSkillKeywordTextMasterRawEntry(builder);
        }

        /// <summary>
        /// 3 is the slot count; follow this with the Add methods and then
        /// EndSkillKeywordTextMasterRawEntry.
        /// </summary>
        public static void StartSkillKeywordTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder) { builder.StartObject(3); }
        /// <summary>
        /// Slots 0, 1 and 2 map to the vtable offsets 4, 6 and 8 that the ID, Name and Description
        /// accessors read.
        /// </summary>
        public static void AddID(global::FlatBuffers.FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
        public static void AddName(global::FlatBuffers.FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
        public static void AddDescription(global::FlatBuffers.FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(2, DescriptionOffset, 0); }
        public static int EndSkillKeywordTextMasterRawEntry(global::FlatBuffers.FlatBufferBuilder builder)
        {
            var o = builder.EndObject();
            return o;
        }

    }
}
