/*
 * FlatBuffers reader and builder for one card text row with three fields: a uint ID in slot 0,
 * then the ArtistName and FlavorText string offsets in slots 1 and 2 (vtable offsets 4, 6 and 8).
 * Absent fields read as 0 or null. An instance can be repositioned by __init and reused across
 * rows, which CardTextMaster relies on while building its ID dictionary.
 */
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// CardTextMasterの1エントリ
    /// </summary>
    public sealed class CardTextMasterRawEntry : Table
    {
        public CardTextMasterRawEntry() : base()
        {
        }

        public static CardTextMasterRawEntry GetRootAsCardTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsCardTextMasterRawEntry(_bb, new CardTextMasterRawEntry()); }
        /// <summary>
        /// The root offset is the int stored at Position, relative to Position itself.
        /// </summary>
        public static CardTextMasterRawEntry GetRootAsCardTextMasterRawEntry(ByteBuffer _bb, CardTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public CardTextMasterRawEntry __init(int _i, ByteBuffer _bb)
        {
            bb_pos = _i;
            bb = _bb;
            return this;
        }

        /// <summary>
        /// カードID
        /// </summary>
        public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
        /// <summary>
        /// イラストレーター
        /// </summary>
        public string? ArtistName { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
        /// <summary>
        /// 背景テキスト
        /// </summary>
        public string? FlavorText { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

        public override void Verify()
        {
            // Each getter is called once and its value discarded. No further check is made.
            var ID = this.ID;
            var ArtistName = this.ArtistName;
            var FlavorText = this.FlavorText;
        }

        public static int CreateCardTextMasterRawEntry(FlatBufferBuilder builder,
            uint ID = 0,
            int ArtistName = 0,
            int FlavorText = 0)
        {
            // Both string offsets must be created on this builder before StartObject, since
            // FlatBuffers forbids building a nested object while a table is open. Zero arguments
            // equal the defaults and are left out.
            builder.StartObject(3);
            CardTextMasterRawEntry.AddFlavorText(builder, FlavorText);
            CardTextMasterRawEntry.AddArtistName(builder, ArtistName);
            CardTextMasterRawEntry.AddID(builder, ID);
            return CardTextMasterRawEntry.EndCardTextMasterRawEntry(builder);
        }

        public static void StartCardTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3); }
        /// <summary>
        /// An ID of 0 is the default and is not stored, so it reads back as 0 through the
        /// missing-field path.
        /// </summary>
        public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
        public static void AddArtistName(FlatBufferBuilder builder, int ArtistNameOffset) { builder.AddOffset(1, ArtistNameOffset, 0); }
        /// <summary>
        /// Slot 2 reads back at vtable offset 8. A 0 offset is skipped and reads as null.
        /// </summary>
        public static void AddFlavorText(FlatBufferBuilder builder, int FlavorTextOffset) { builder.AddOffset(2, FlavorTextOffset, 0); }
        public static int EndCardTextMasterRawEntry(FlatBufferBuilder builder)
        {
            int o = builder.EndObject();
            return o;
        }
    };
}
