/*
 * Reads and writes one ExpansionTextMaster row as a FlatBuffers table with a uint ID in slot 0 and
 * a Name string in slot 1. Reads go through the row's vtable, so a missing ID gives 0 and a
 * missing Name gives null.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class ExpansionTextMasterRawEntry : Table {
  public ExpansionTextMasterRawEntry() { }
  public static ExpansionTextMasterRawEntry GetRootAsExpansionTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsExpansionTextMasterRawEntry(_bb, new ExpansionTextMasterRawEntry()); }
  public static ExpansionTextMasterRawEntry GetRootAsExpansionTextMasterRawEntry(ByteBuffer _bb, ExpansionTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public ExpansionTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Vtable offset 4 is slot 0; each further slot adds 2, so Name is at 6.
  /// </summary>
  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public override void Verify() {
      UInt32 id = ID;
      string name = Name;
  }

  /// <summary>
  /// Name is the offset of a string already written to the builder, since strings must exist before
  /// the table is started; 0 leaves the field out.
  /// </summary>
  public static int CreateExpansionTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int Name = 0) {
    builder.StartObject(2);
    AddName(builder, Name);
    AddID(builder, ID);
    return EndExpansionTextMasterRawEntry(builder);
  }

  public static void StartExpansionTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static int EndExpansionTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
