/*
 * FlatBuffers view and builder for one event match text row: an unsigned ID in field 0 and two
 * strings in fields 1 and 2. Absent fields read as 0 or null.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class EventMatchTextMasterRawEntry : Table {
  public EventMatchTextMasterRawEntry() { }
  public static EventMatchTextMasterRawEntry GetRootAsEventMatchTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsEventMatchTextMasterRawEntry(_bb, new EventMatchTextMasterRawEntry()); }
  /// <summary>
  /// Used when a row is itself the root of a buffer; rows inside the master are reached through its
  /// vector instead.
  /// </summary>
  public static EventMatchTextMasterRawEntry GetRootAsEventMatchTextMasterRawEntry(ByteBuffer _bb, EventMatchTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public EventMatchTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  /// <summary>
  /// __string follows the stored offset and decodes the text, allocating a new string on each read.
  /// </summary>
  public string EventName { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public string Description { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  public override void Verify() {
      UInt32 id = ID;
      string eventName = EventName;
      string description = Description;
  }

  public static int CreateEventMatchTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int EventName = 0,
      int Description = 0) {
    // StartObject(3) reserves three vtable slots; the Add calls may come in any order since each
    // names its slot index.
    builder.StartObject(3);
    AddDescription(builder, Description);
    AddEventName(builder, EventName);
    AddID(builder, ID);
    return EndEventMatchTextMasterRawEntry(builder);
  }

  public static void StartEventMatchTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddEventName(FlatBufferBuilder builder, int EventNameOffset) { builder.AddOffset(1, EventNameOffset, 0); }
  public static void AddDescription(FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(2, DescriptionOffset, 0); }
  /// <summary>
  /// Returns the table's offset, which is the value the master's entries vector stores.
  /// </summary>
  public static int EndEventMatchTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
