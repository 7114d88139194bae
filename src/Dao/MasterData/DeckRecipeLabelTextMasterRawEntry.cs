/*
 * FlatBuffers table for one label text row with two fields, ID and Name. The getters return 0 or
 * null when a field is absent from the table.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;

public sealed class DeckRecipeLabelTextMasterRawEntry : Table
{
  public DeckRecipeLabelTextMasterRawEntry() { }

  public static DeckRecipeLabelTextMasterRawEntry GetRootAsDeckRecipeLabelTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsDeckRecipeLabelTextMasterRawEntry(_bb, new DeckRecipeLabelTextMasterRawEntry()); }
  public static DeckRecipeLabelTextMasterRawEntry GetRootAsDeckRecipeLabelTextMasterRawEntry(ByteBuffer _bb, DeckRecipeLabelTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public DeckRecipeLabelTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Slot 4 is field 0 and slot 6 is field 1; each slot is 4 plus twice the field index.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reading each field walks the vtable and decodes Name; the values themselves are discarded.
  /// </summary>
  public override void Verify()
  {
    var _ID = ID;
    var _Name = Name;

  }

  public static int CreateDeckRecipeLabelTextMasterRawEntry(FlatBufferBuilder builder,
    uint ID = 0,
    int Name = 0) {
    // The Name string must already be built, since its offset is passed in. An ID of 0 matches
    // AddID's default and is not written.
    builder.StartObject(2);
    DeckRecipeLabelTextMasterRawEntry.AddName(builder, Name);
    DeckRecipeLabelTextMasterRawEntry.AddID(builder, ID);
    return DeckRecipeLabelTextMasterRawEntry.EndDeckRecipeLabelTextMasterRawEntry(builder);
  }

  public static void StartDeckRecipeLabelTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static int EndDeckRecipeLabelTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
