/*
 * FlatBuffers reader and builder helpers for the card status text root table. Its only field, slot
 * 0 at vtable offset 4, is a vector of CardStatusTextMasterRawEntry tables. Readers call
 * GetRootAsCardStatusTextMasterRaw on a buffer, then use EntriesLength and GetEntries(j) to read
 * rows in place. Writers first build every entry table, pack their offsets with
 * CreateEntriesVector, then pass that offset to CreateCardStatusTextMasterRaw.
 */
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// CardStatusTextMasterのゲームマスタ定義。
    /// これを直接バイナリに焼くと参照時に展開が発生し処理が遅いので、格納と参照が高速なCardStatusTextMaster定義を使うこと。
    /// </summary>
    public sealed class CardStatusTextMasterRaw : Table
    {
        public CardStatusTextMasterRaw() : base()
        {
        }

        public static CardStatusTextMasterRaw GetRootAsCardStatusTextMasterRaw(ByteBuffer _bb) { return GetRootAsCardStatusTextMasterRaw(_bb, new CardStatusTextMasterRaw()); }
        /// <summary>
        /// The first int at the buffer position is the root table's offset relative to that
        /// position, so bb_pos becomes Position plus that value.
        /// </summary>
        public static CardStatusTextMasterRaw GetRootAsCardStatusTextMasterRaw(ByteBuffer _bb, CardStatusTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public CardStatusTextMasterRaw __init(int _i, ByteBuffer _bb)
        {
            bb_pos = _i;
            bb = _bb;
            return this;
        }

        public CardStatusTextMasterRawEntry? GetEntries(int j) { return GetEntries(new CardStatusTextMasterRawEntry(), j); }
        /// <summary>
        /// Each vector element is a 4-byte relative offset, so element j sits at the vector start
        /// plus j*4, and __indirect follows it to the row table. j must be below EntriesLength. The
        /// result is null when the field is absent.
        /// </summary>
        public CardStatusTextMasterRawEntry? GetEntries(CardStatusTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
        /// <summary>
        /// An absent entries field reads as zero rows, so loops over the table do nothing.
        /// </summary>
        public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

        public override void Verify()
        {
            for (var i = 0; i < EntriesLength; i++)
            {
                // Verifies each row in turn. A null row is skipped by the conditional call.
                GetEntries(i)?.Verify();
            }
        }

        public static int CreateCardStatusTextMasterRaw(FlatBufferBuilder builder,
            int Entries = 0)
        {
            builder.StartObject(1);
            CardStatusTextMasterRaw.AddEntries(builder, Entries);
            return CardStatusTextMasterRaw.EndCardStatusTextMasterRaw(builder);
        }

        public static void StartCardStatusTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
        /// <summary>
        /// Slot 0 with default 0: passing offset 0 leaves the field unwritten, which then reads
        /// back as an empty table.
        /// </summary>
        public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
        /// <summary>
        /// The builder writes from back to front, so offsets are added from last to first to leave
        /// data[0] as element 0.
        /// </summary>
        public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
        public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
        public static int EndCardStatusTextMasterRaw(FlatBufferBuilder builder)
        {
            int o = builder.EndObject();
            return o;
        }
    };
}
