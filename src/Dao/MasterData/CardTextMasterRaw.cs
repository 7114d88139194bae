/*
 * FlatBuffers reader and builder helpers for the card text root table. Its single field, slot 0 at
 * vtable offset 4, is a vector of CardTextMasterRawEntry tables. Reading starts at
 * GetRootAsCardTextMasterRaw, then uses EntriesLength and GetEntries(j). Writing needs the entry
 * tables built first, their offsets packed by CreateEntriesVector, and then
 * CreateCardTextMasterRaw.
 */
using FlatBuffers;

#nullable enable

namespace Mana.Dao.MasterData
{
    /// <summary>
    /// CardTextMasterのゲームマスタ定義。
    /// これを直接バイナリに焼くと参照時に展開が発生し処理が遅いので、格納と参照が高速なCardTextMaster定義を使うこと。
    /// </summary>
    public sealed class CardTextMasterRaw : Table
    {
        public CardTextMasterRaw() : base()
        {
        }

        public static CardTextMasterRaw GetRootAsCardTextMasterRaw(ByteBuffer _bb) { return GetRootAsCardTextMasterRaw(_bb, new CardTextMasterRaw()); }
        /// <summary>
        /// The first int at Position is the root's relative offset, so the table starts at Position
        /// plus that value.
        /// </summary>
        public static CardTextMasterRaw GetRootAsCardTextMasterRaw(ByteBuffer _bb, CardTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
        public CardTextMasterRaw __init(int _i, ByteBuffer _bb)
        {
            bb_pos = _i;
            bb = _bb;
            return this;
        }

        public CardTextMasterRawEntry? GetEntries(int j) { return GetEntries(new CardTextMasterRawEntry(), j); }
        /// <summary>
        /// Element j is a 4-byte offset at the vector start plus j*4, which __indirect turns into
        /// the row table's position. j must be below EntriesLength. The result is null if the
        /// vector is absent.
        /// </summary>
        public CardTextMasterRawEntry? GetEntries(CardTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
        /// <summary>
        /// A table with no entries field reports 0 rows.
        /// </summary>
        public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

        public override void Verify()
        {
            for (var i = 0; i < EntriesLength; i++)
            {
                GetEntries(i)?.Verify();
            }
        }

        public static int CreateCardTextMasterRaw(FlatBufferBuilder builder,
            int Entries = 0)
        {
            builder.StartObject(1);
            CardTextMasterRaw.AddEntries(builder, Entries);
            return CardTextMasterRaw.EndCardTextMasterRaw(builder);
        }

        public static void StartCardTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
        /// <summary>
        /// An offset of 0 matches the default and is not written.
        /// </summary>
        public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
        /// <summary>
        /// Offsets are pushed in reverse because the builder grows backwards, so data[0] ends up
        /// first in the vector.
        /// </summary>
        public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
        public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
        public static int EndCardTextMasterRaw(FlatBufferBuilder builder)
        {
            int o = builder.EndObject();
            return o;
        }
    };
}
