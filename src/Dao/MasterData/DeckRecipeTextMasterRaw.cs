/*
 * FlatBuffers root table for deck recipe text rows, holding one vector of entry table offsets.
 * GetRootAs opens a buffer, EntriesLength and GetEntries read it, and the static builders write it
 * once the entries exist.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;

public sealed class DeckRecipeTextMasterRaw : Table
{
  public DeckRecipeTextMasterRaw() { }

  public static DeckRecipeTextMasterRaw GetRootAsDeckRecipeTextMasterRaw(ByteBuffer _bb) { return GetRootAsDeckRecipeTextMasterRaw(_bb, new DeckRecipeTextMasterRaw()); }
  /// <summary>
  /// Adds the 4-byte root offset stored at Position to Position to find the table.
  /// </summary>
  public static DeckRecipeTextMasterRaw GetRootAsDeckRecipeTextMasterRaw(ByteBuffer _bb, DeckRecipeTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public DeckRecipeTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public DeckRecipeTextMasterRawEntry GetEntries(int j) { return GetEntries(new DeckRecipeTextMasterRawEntry(), j); }
  /// <summary>
  /// __indirect follows the 4-byte relative offset at item j, found at the vector start plus j * 4;
  /// the result is null when the field is absent.
  /// </summary>
  public DeckRecipeTextMasterRawEntry GetEntries(DeckRecipeTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Verifies each entry in turn by reading its fields.
  /// </summary>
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

  public static int CreateDeckRecipeTextMasterRaw(FlatBufferBuilder builder,
    int Entries = 0) {
    builder.StartObject(1);
    DeckRecipeTextMasterRaw.AddEntries(builder, Entries);
    return DeckRecipeTextMasterRaw.EndDeckRecipeTextMasterRaw(builder);
  }

  public static void StartDeckRecipeTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// Filled last to first because the builder grows backwards, so the final order matches data.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndDeckRecipeTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
