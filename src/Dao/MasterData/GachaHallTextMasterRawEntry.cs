/*
 * Reads and writes one GachaHallText row as a FlatBuffers table of five fields: a uint ID in slot
 * 0 and four strings in slots 1 to 4. Each accessor looks its slot up in the row's vtable and
 * reads from the buffer on every call, so a missing field reads as 0 or null and nothing is
 * cached. The builder methods write the same slots, taking strings as offsets made earlier on the
 * builder.
 */
#pragma warning disable 1591

namespace Mana.Dao.MasterData
{

using System;
using FlatBuffers;

public sealed class GachaHallTextMasterRawEntry : Table {
  public GachaHallTextMasterRawEntry() { }
  public static GachaHallTextMasterRawEntry GetRootAsGachaHallTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsGachaHallTextMasterRawEntry(_bb, new GachaHallTextMasterRawEntry()); }
  public static GachaHallTextMasterRawEntry GetRootAsGachaHallTextMasterRawEntry(ByteBuffer _bb, GachaHallTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public GachaHallTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Vtable offsets run 4, 6, 8, 10, 12 for slots 0 to 4; moving a field's offset here without its
  /// Add method would read another field.
  /// </summary>
  public UInt32 ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (UInt32)0; } }

  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  public string TicketName { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  public string GemOnlyGachaDescriptionTitle { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }

  public string GemOnlyGachaDescriptionBody { get { int o = __offset(12); return o != 0 ? __string(o + bb_pos) : null; } }

  public override void Verify() {
      UInt32 id = ID;
      string name = Name;
      string ticketName = TicketName;
      string gemOnlyGachaDescriptionTitle = GemOnlyGachaDescriptionTitle;
      string gemOnlyGachaDescriptionBody = GemOnlyGachaDescriptionBody;
  }

  public static int CreateGachaHallTextMasterRawEntry(FlatBufferBuilder builder,
      UInt32 ID = 0,
      int Name = 0,
      int TicketName = 0,
      int GemOnlyGachaDescriptionTitle = 0,
      int GemOnlyGachaDescriptionBody = 0) {
    // Fields are added in reverse slot order; this changes only where bytes land, since readers
    // find each field through the vtable.
    builder.StartObject(5);
    AddGemOnlyGachaDescriptionBody(builder, GemOnlyGachaDescriptionBody);
    AddGemOnlyGachaDescriptionTitle(builder, GemOnlyGachaDescriptionTitle);
    AddTicketName(builder, TicketName);
    AddName(builder, Name);
    AddID(builder, ID);
    return EndGachaHallTextMasterRawEntry(builder);
  }

  public static void StartGachaHallTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// <summary>
  /// A value equal to the default 0 is left out of the table, and reading it back still gives 0.
  /// </summary>
  public static void AddID(FlatBufferBuilder builder, UInt32 ID) { builder.AddUint(0, ID, 0); }
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static void AddTicketName(FlatBufferBuilder builder, int TicketNameOffset) { builder.AddOffset(2, TicketNameOffset, 0); }
  public static void AddGemOnlyGachaDescriptionTitle(FlatBufferBuilder builder, int GemOnlyGachaDescriptionTitleOffset) { builder.AddOffset(3, GemOnlyGachaDescriptionTitleOffset, 0); }
  public static void AddGemOnlyGachaDescriptionBody(FlatBufferBuilder builder, int GemOnlyGachaDescriptionBodyOffset) { builder.AddOffset(4, GemOnlyGachaDescriptionBodyOffset, 0); }
  public static int EndGachaHallTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}

#pragma warning restore 1591
