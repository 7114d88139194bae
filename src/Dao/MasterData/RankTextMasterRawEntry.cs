/*
 * Reads and builds one rank text row, a FlatBuffers table whose slot 0 is a uint ID and whose slot
 * 1 is an offset to the RankName string. The getters return 0 or null for a field the row does not
 * contain.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class RankTextMasterRawEntry : Table {
  public RankTextMasterRawEntry() { }
  public static RankTextMasterRawEntry GetRootAsRankTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsRankTextMasterRawEntry(_bb, new RankTextMasterRawEntry()); }
  public static RankTextMasterRawEntry GetRootAsRankTextMasterRawEntry(ByteBuffer _bb, RankTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public RankTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string RankName { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reads both fields and discards them; nothing is checked beyond what reading the fields does.
  /// </summary>
  public override void Verify() {
      UInt32 id = ID;
      string rankName = RankName;
  }

  public static int CreateRankTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int RankName = 0) {
    // StartObject(2) reserves both slots. A RankName of 0 leaves the name unwritten, so it reads
    // back as null.
    builder.StartObject(2);
    AddRankName(builder, RankName);
    AddID(builder, ID);
    return EndRankTextMasterRawEntry(builder);
  }

  public static void StartRankTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddRankName(FlatBufferBuilder builder, int RankNameOffset) { builder.AddOffset(1, RankNameOffset, 0); }
  public static int EndRankTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
