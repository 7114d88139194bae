/*
 * FlatBuffers view and builder for one alliance text row: a uint ID and four string fields. Each
 * getter looks up its vtable slot and returns 0 or null when the field was not written. A row that
 * omits a field therefore reads the same as one that holds the default.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class AllianceTextMasterRawEntry : Table {
  public AllianceTextMasterRawEntry() { }
  public static AllianceTextMasterRawEntry GetRootAsAllianceTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsAllianceTextMasterRawEntry(_bb, new AllianceTextMasterRawEntry()); }
  public static AllianceTextMasterRawEntry GetRootAsAllianceTextMasterRawEntry(ByteBuffer _bb, AllianceTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public AllianceTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Slots 4 to 12, in steps of two, map to fields 0 to 4, the same indexes the Add methods below
  /// pass to the builder.
  /// </summary>
  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public string SubName { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  public string RubyName { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }

  public string Description { get { int o = __offset(12); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reads every field through its accessor and discards the values, so the only check is that each
  /// read completes.
  /// </summary>
  public override void Verify() {
      UInt32 id = ID;
      string name = Name;
      string subName = SubName;
      string rubyName = RubyName;
      string description = Description;
  }

  public static int CreateAllianceTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int Name = 0,
      int SubName = 0,
      int RubyName = 0,
      int Description = 0) {
    builder.StartObject(5);
    AddDescription(builder, Description);
    AddRubyName(builder, RubyName);
    AddSubName(builder, SubName);
    AddName(builder, Name);
    AddID(builder, ID);
    return EndAllianceTextMasterRawEntry(builder);
  }

  public static void StartAllianceTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// <summary>
  /// An ID of 0 equals the default, which the builder omits unless ForceDefaults is set; it reads
  /// back as 0 either way.
  /// </summary>
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  /// <summary>
  /// An offset of 0 means no string; the field is then omitted and reads back as null.
  /// </summary>
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static void AddSubName(FlatBufferBuilder builder, int SubNameOffset) { builder.AddOffset(2, SubNameOffset, 0); }
  public static void AddRubyName(FlatBufferBuilder builder, int RubyNameOffset) { builder.AddOffset(3, RubyNameOffset, 0); }
  public static void AddDescription(FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(4, DescriptionOffset, 0); }
  public static int EndAllianceTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
