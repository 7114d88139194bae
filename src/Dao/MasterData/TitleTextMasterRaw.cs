/*
 * Describes the FlatBuffers layout of the title text master and both reads and builds it.
 * TitleTextMasterRaw is the root and holds one vector of row tables. TitleTextMasterRawEntry is a
 * row with an ID in slot 0 and a name string in slot 1. Accessors resolve fields through the
 * vtable on every read and fall back to 0 or null for absent fields. The builder methods write the
 * same layout.
 */
using MIDEFEN.Repository;
using FlatBuffers;

namespace Mana.Dao.MasterData
{
public sealed class TitleTextMasterRaw : Table {
  public static TitleTextMasterRaw GetRootAsTitleTextMasterRaw(ByteBuffer _bb) { return GetRootAsTitleTextMasterRaw(_bb, new TitleTextMasterRaw()); }
  public static TitleTextMasterRaw GetRootAsTitleTextMasterRaw(ByteBuffer _bb, TitleTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TitleTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public TitleTextMasterRawEntry GetEntries(int j) { return GetEntries(new TitleTextMasterRawEntry(), j); }
  /// <summary>
  /// Returns null when the entries field is absent. Otherwise it steps j * 4 bytes into the offset
  /// vector, follows that offset to the row and re-points obj at it.
  /// </summary>
  public TitleTextMasterRawEntry GetEntries(TitleTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

    /// <summary>
    /// Visits every row and runs its Verify, skipping null results.
    /// </summary>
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

  public static int CreateTitleTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    builder.StartObject(1);
    TitleTextMasterRaw.AddEntries(builder, Entries);
    return TitleTextMasterRaw.EndTitleTextMasterRaw(builder);
  }

  public static void StartTitleTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1);                         }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// Offsets are pushed last to first because the builder fills the buffer from the end, so element
  /// 0 reads back first.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndTitleTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};
public sealed class TitleTextMasterRawEntry : Table {
  public static TitleTextMasterRawEntry GetRootAsTitleTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsTitleTextMasterRawEntry(_bb, new TitleTextMasterRawEntry()); }
  public static TitleTextMasterRawEntry GetRootAsTitleTextMasterRawEntry(ByteBuffer _bb, TitleTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TitleTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Slot 0 sits at vtable offset 4 and slot 1 at 6; a zero lookup result means the field was not
  /// written.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

    public override void Verify()
    {
        var id = ID;
        var name = Name;
    }

  public static int CreateTitleTextMasterRawEntry(FlatBufferBuilder builder,
      uint ID = 0,
      int Name = 0) {
    builder.StartObject(2);
    // Adds the name offset before the ID; the order in which fields are added does not change the
    // slot each one lands in.
    TitleTextMasterRawEntry.AddName(builder, Name);
    TitleTextMasterRawEntry.AddID(builder, ID);
    return TitleTextMasterRawEntry.EndTitleTextMasterRawEntry(builder);
  }

  public static void StartTitleTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(2);                                          }
  public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static int EndTitleTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
