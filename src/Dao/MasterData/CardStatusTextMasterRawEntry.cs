/*
 * FlatBuffers reader and builder for one card status text row with two fields: a uint ID in slot 0
 * and a Name string offset in slot 1. The __init method repositions an existing instance, so one
 * object can be reused across rows, as the ID lookup in CardStatusTextMaster does. Missing fields
 * read as defaults: ID as 0 and Name as null.
 */
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// CardStatusTextMasterの1エントリ
    /// </summary>
    public sealed class CardStatusTextMasterRawEntry : Table
    {
        public CardStatusTextMasterRawEntry() : base()
        {
        }

        public static CardStatusTextMasterRawEntry GetRootAsCardStatusTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsCardStatusTextMasterRawEntry(_bb, new CardStatusTextMasterRawEntry()); }
        /// <summary>
        /// The root offset is read from the first int at Position and added to it, the same as for
        /// the master root.
        /// </summary>
        public static CardStatusTextMasterRawEntry GetRootAsCardStatusTextMasterRawEntry(ByteBuffer _bb, CardStatusTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public CardStatusTextMasterRawEntry __init(int _i, ByteBuffer _bb)
        {
            bb_pos = _i;
            bb = _bb;
            return this;
        }

        /// <summary>
        /// IDです
        /// </summary>
        public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
        /// <summary>
        /// 名前です
        /// </summary>
        public string? Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

        public override void Verify()
        {
            // Reads each field through its getter and discards the value. No other check is made.
            var ID = this.ID;
            var Name = this.Name;
        }

        public static int CreateCardStatusTextMasterRawEntry(FlatBufferBuilder builder,
            uint ID = 0,
            int Name = 0)
        {
            // Name must be a string offset already created on this builder before StartObject,
            // because FlatBuffers cannot build a nested object while a table is open.
            builder.StartObject(2);
            CardStatusTextMasterRawEntry.AddName(builder, Name);
            CardStatusTextMasterRawEntry.AddID(builder, ID);
            return CardStatusTextMasterRawEntry.EndCardStatusTextMasterRawEntry(builder);
        }

        public static void StartCardStatusTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(2); }
        /// <summary>
        /// An ID of 0 equals the default, so it is not stored and reads back as 0 through the
        /// missing-field path.
        /// </summary>
        public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
        /// <summary>
        /// An offset of 0 equals the default and is skipped, so Name then reads as null.
        /// </summary>
        public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
        public static int EndCardStatusTextMasterRawEntry(FlatBufferBuilder builder)
        {
            int o = builder.EndObject();
            return o;
        }
    };
}
