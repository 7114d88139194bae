/*
 * FlatBuffers accessor and builder for one row table with four fields: an unsigned ID and three
 * strings. Getters read through the vtable and fall back to 0 or null when a field was not
 * written.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class EventLeagueTextMasterRawEntry : Table {
  public EventLeagueTextMasterRawEntry() { }
  public static EventLeagueTextMasterRawEntry GetRootAsEventLeagueTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsEventLeagueTextMasterRawEntry(_bb, new EventLeagueTextMasterRawEntry()); }
  public static EventLeagueTextMasterRawEntry GetRootAsEventLeagueTextMasterRawEntry(ByteBuffer _bb, EventLeagueTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public EventLeagueTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Offsets 4, 6, 8 and 10 are the vtable slots of fields 0 to 3.
  /// </summary>
  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string LeagueName { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public string Description { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  public string Rule { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reads every field so each offset and string gets decoded once; the values themselves are
  /// discarded.
  /// </summary>
  public override void Verify() {
      UInt32 id = ID;
      string leagueName = LeagueName;
      string description = Description;
      string rule = Rule;
  }

  public static int CreateEventLeagueTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int LeagueName = 0,
      int Description = 0,
      int Rule = 0) {
    // The string arguments are offsets of strings already created in the builder, which must
    // happen before StartObject because FlatBuffers tables cannot be built nested.
    builder.StartObject(4);
    AddRule(builder, Rule);
    AddDescription(builder, Description);
    AddLeagueName(builder, LeagueName);
    AddID(builder, ID);
    return EndEventLeagueTextMasterRawEntry(builder);
  }

  public static void StartEventLeagueTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(4); }
  /// <summary>
  /// A value equal to the default 0 is not written, so ID 0 reads back as 0 from the missing field.
  /// </summary>
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddLeagueName(FlatBufferBuilder builder, int LeagueNameOffset) { builder.AddOffset(1, LeagueNameOffset, 0); }
  public static void AddDescription(FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(2, DescriptionOffset, 0); }
  public static void AddRule(FlatBufferBuilder builder, int RuleOffset) { builder.AddOffset(3, RuleOffset, 0); }
  public static int EndEventLeagueTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
