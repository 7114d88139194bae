/*
 * Provides FlatBuffers access to the root table, whose only field is a vector of offsets to entry
 * tables. Readers position it with GetRootAsBannerTextMasterRaw, then use EntriesLength and
 * GetEntries. Writers first create the entry tables, then pass their offsets to
 * CreateEntriesVector, and finally pass the vector offset to CreateBannerTextMasterRaw.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using FlatBuffers;

public sealed class BannerTextMasterRaw : Table {
  public BannerTextMasterRaw() { }
  public static BannerTextMasterRaw GetRootAsBannerTextMasterRaw(ByteBuffer _bb) { return GetRootAsBannerTextMasterRaw(_bb, new BannerTextMasterRaw()); }
  /// <summary>
  /// The int at the buffer's current position is the root table's offset relative to that position,
  /// so the table starts at that position plus the value read.
  /// </summary>
  public static BannerTextMasterRaw GetRootAsBannerTextMasterRaw(ByteBuffer _bb, BannerTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public BannerTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public BannerTextMasterRawEntry GetEntries(int j) { return GetEntries(new BannerTextMasterRawEntry(), j); }
  /// <summary>
  /// The vector is the field at vtable offset 4. Each element is a 4-byte offset, so element j sits
  /// at j*4 and is followed through __indirect to its table. If the field is absent, this returns
  /// null.
  /// </summary>
  public BannerTextMasterRawEntry GetEntries(BannerTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  /// <summary>
  /// Returns 0 when the vector field is absent, so loops over the entries do nothing.
  /// </summary>
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Walks every entry and reads each one's fields; a null entry is skipped.
  /// </summary>
  public override void Verify() {
    for (int i = 0; i < EntriesLength; i++)
    {
      var param = GetEntries(i);
      if (param != null)
      {
        param.Verify();
      }
    }
  }

  public static int CreateBannerTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    builder.StartObject(1);
    AddEntries(builder, Entries);
    return EndBannerTextMasterRaw(builder);
  }

  public static void StartBannerTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// Adds offsets from last to first because FlatBufferBuilder writes back to front, which leaves
  /// data[0] as element 0 in the finished vector.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndBannerTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
