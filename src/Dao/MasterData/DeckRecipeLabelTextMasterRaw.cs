/*
 * FlatBuffers root table for label text rows, with a single field: a vector of offsets to entry
 * tables. Readers use GetRootAs, then EntriesLength and GetEntries; writers build each entry
 * first, then the vector, then this table.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;

public sealed class DeckRecipeLabelTextMasterRaw : Table
{
  public DeckRecipeLabelTextMasterRaw() { }

  public static DeckRecipeLabelTextMasterRaw GetRootAsDeckRecipeLabelTextMasterRaw(ByteBuffer _bb) { return GetRootAsDeckRecipeLabelTextMasterRaw(_bb, new DeckRecipeLabelTextMasterRaw()); }
  /// <summary>
  /// The first four bytes at Position hold the root table's offset relative to Position.
  /// </summary>
  public static DeckRecipeLabelTextMasterRaw GetRootAsDeckRecipeLabelTextMasterRaw(ByteBuffer _bb, DeckRecipeLabelTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public DeckRecipeLabelTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public DeckRecipeLabelTextMasterRawEntry GetEntries(int j) { return GetEntries(new DeckRecipeLabelTextMasterRawEntry(), j); }
  /// <summary>
  /// Slot 4 is field 0, and an absent field yields null. Each vector item is a 4-byte relative
  /// offset, so j = 2 reads the item 8 bytes past the vector start and follows it.
  /// </summary>
  public DeckRecipeLabelTextMasterRawEntry GetEntries(DeckRecipeLabelTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

  public override void Verify()
  {
    for (var i = 0; i < EntriesLength; i++)
    {
      var obj = GetEntries(i);
      if (obj != null)
      {
        obj.Verify();
      }
    }
  }

  public static int CreateDeckRecipeLabelTextMasterRaw(FlatBufferBuilder builder,
    int Entries = 0) {
    builder.StartObject(1);
    DeckRecipeLabelTextMasterRaw.AddEntries(builder, Entries);
    return DeckRecipeLabelTextMasterRaw.EndDeckRecipeLabelTextMasterRaw(builder);
  }

  public static void StartDeckRecipeLabelTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
  /// <summary>
  /// With the default of 0, a zero offset is not written, and readers then see EntriesLength 0.
  /// </summary>
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// Items are added last to first because the builder writes backwards, so data[0] ends up at
  /// index 0.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndDeckRecipeLabelTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
