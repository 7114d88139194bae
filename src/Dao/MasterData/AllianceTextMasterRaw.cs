/*
 * FlatBuffers reader and builder helpers for the root table, whose only field is a vector of
 * offsets to row tables. Reading starts with GetRootAs, which follows the leading offset in the
 * buffer. Building uses either Start, AddEntries and End, or the single
 * CreateAllianceTextMasterRaw call.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{
using FlatBuffers;

public sealed class AllianceTextMasterRaw : Table {
  public AllianceTextMasterRaw() { }
  public static AllianceTextMasterRaw GetRootAsAllianceTextMasterRaw(ByteBuffer _bb) { return GetRootAsAllianceTextMasterRaw(_bb, new AllianceTextMasterRaw()); }
  public static AllianceTextMasterRaw GetRootAsAllianceTextMasterRaw(ByteBuffer _bb, AllianceTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public AllianceTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public AllianceTextMasterRawEntry GetEntries(int j) { return GetEntries(new AllianceTextMasterRawEntry(), j); }
  /// <summary>
  /// Vtable slot 4 is field 0, and zero means the vector is absent, giving null. Each element is a
  /// 4-byte offset, so row j sits at the vector start plus j*4, and __indirect follows it to the
  /// row table.
  /// </summary>
  public AllianceTextMasterRawEntry GetEntries(AllianceTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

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

  public static int CreateAllianceTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    builder.StartObject(1);
    AddEntries(builder, Entries);
    return EndAllianceTextMasterRaw(builder);
  }

  public static void StartAllianceTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// Offsets are pushed from last to first because the builder writes backwards, so the vector
  /// reads back in array order.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndAllianceTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
