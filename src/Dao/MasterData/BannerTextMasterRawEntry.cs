/*
 * Provides FlatBuffers access to one entry table, with a uint ID at vtable offset 4 and two string
 * fields at offsets 6 and 8. Reading an absent field gives 0 for the ID and null for a string. The
 * create helpers take the offsets of strings already written to the builder, not the strings
 * themselves.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class BannerTextMasterRawEntry : Table {
  public BannerTextMasterRawEntry() { }
  public static BannerTextMasterRawEntry GetRootAsBannerTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsBannerTextMasterRawEntry(_bb, new BannerTextMasterRawEntry()); }
  public static BannerTextMasterRawEntry GetRootAsBannerTextMasterRawEntry(ByteBuffer _bb, BannerTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public BannerTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// An absent ID field reads as 0, which a lookup cannot tell apart from a real ID of 0.
  /// </summary>
  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string Param1 { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public string Param2 { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reads every field once, decoding both strings, and discards the results.
  /// </summary>
  public override void Verify() {
      UInt32 id = ID;
      string param1 = Param1;
      string param2 = Param2;
  }

  /// <summary>
  /// Param1 and Param2 must be offsets of strings already created in the builder. With the default
  /// 0 values, FlatBuffers leaves out a field that equals its default unless the builder forces
  /// defaults.
  /// </summary>
  public static int CreateBannerTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int Param1 = 0,
      int Param2 = 0) {
    builder.StartObject(3);
    AddParam2(builder, Param2);
    AddParam1(builder, Param1);
    AddID(builder, ID);
    return EndBannerTextMasterRawEntry(builder);
  }

  public static void StartBannerTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3); }
  /// <summary>
  /// Builder slot 0 is the field that the ID getter reads at vtable offset 4, and slots 1 and 2
  /// match offsets 6 and 8.
  /// </summary>
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddParam1(FlatBufferBuilder builder, int Param1Offset) { builder.AddOffset(1, Param1Offset, 0); }
  public static void AddParam2(FlatBufferBuilder builder, int Param2Offset) { builder.AddOffset(2, Param2Offset, 0); }
  public static int EndBannerTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
