/*
 * Reads and writes the FlatBuffers layout of the tips master: a root table whose only field is a
 * vector of row tables, each holding an ID and two strings. The readers are thin views over a
 * shared ByteBuffer. __init stores the table's position, and each accessor finds its field through
 * the vtable, falling back to 0 or null when the field is absent. The static builder methods write
 * the same layout through a FlatBufferBuilder and return offsets that are passed into the
 * enclosing table.
 */
using MIDEFEN.Repository;
using FlatBuffers;

namespace Mana.Dao.MasterData
{
public sealed class TipsTextMasterRaw : Table {
  public static TipsTextMasterRaw GetRootAsTipsTextMasterRaw(ByteBuffer _bb) { return GetRootAsTipsTextMasterRaw(_bb, new TipsTextMasterRaw()); }
  /// <summary>
  /// The buffer starts with a 32-bit offset to the root table, counted from the buffer position.
  /// </summary>
  public static TipsTextMasterRaw GetRootAsTipsTextMasterRaw(ByteBuffer _bb, TipsTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TipsTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public TipsTextMasterRawEntry GetEntries(int j) { return GetEntries(new TipsTextMasterRawEntry(), j); }
  /// <summary>
  /// Each vector element is a 4-byte relative offset, so element j sits at j * 4 and __indirect
  /// follows it to the row table. The passed object is re-pointed and returned, and a missing
  /// vector gives null.
  /// </summary>
  public TipsTextMasterRawEntry GetEntries(TipsTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

    public override void Verify()
    {
        for (int i = 0; i < EntriesLength; ++i)
        {
            var entry = GetEntries(i);

            if (entry != null)
            {
                entry.Verify();
            }
        }
    }

  public static int CreateTipsTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    builder.StartObject(1);
    TipsTextMasterRaw.AddEntries(builder, Entries);
    return TipsTextMasterRaw.EndTipsTextMasterRaw(builder);
  }

  public static void StartTipsTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1);                         }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// The builder writes back to front, so elements are added in reverse to keep data[0] first when
  /// read.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndTipsTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};
public sealed class TipsTextMasterRawEntry : Table {
  public static TipsTextMasterRawEntry GetRootAsTipsTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsTipsTextMasterRawEntry(_bb, new TipsTextMasterRawEntry()); }
  public static TipsTextMasterRawEntry GetRootAsTipsTextMasterRawEntry(ByteBuffer _bb, TipsTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TipsTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Field slot n has vtable offset 4 + 2n, so ID, TipsTitle and TipsContent are slots 0, 1 and 2.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  public string TipsTitle { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  public string TipsContent { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

    public override void Verify()
    {
        var id = ID;
        var tipsTitle = TipsTitle;
        var tipsContent = TipsContent;
    }

  public static int CreateTipsTextMasterRawEntry(FlatBufferBuilder builder,
      uint ID = 0,
      int TipsTitle = 0,
      int TipsContent = 0) {
    builder.StartObject(3);
    TipsTextMasterRawEntry.AddTipsContent(builder, TipsContent);
    TipsTextMasterRawEntry.AddTipsTitle(builder, TipsTitle);
    // With the library's default settings, AddUint skips a value equal to its default, so an ID of
    // 0 is not stored and reads back as 0 through the accessor's fallback.
    TipsTextMasterRawEntry.AddID(builder, ID);
    return TipsTextMasterRawEntry.EndTipsTextMasterRawEntry(builder);
  }

  public static void StartTipsTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3);                                          }
  public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  public static void AddTipsTitle(FlatBufferBuilder builder, int TipsTitleOffset) { builder.AddOffset(1, TipsTitleOffset, 0); }
  public static void AddTipsContent(FlatBufferBuilder builder, int TipsContentOffset) { builder.AddOffset(2, TipsContentOffset, 0); }
  public static int EndTipsTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
