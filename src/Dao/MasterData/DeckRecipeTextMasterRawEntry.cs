/*
 * FlatBuffers table for one deck recipe text row with an ID and four strings. The getters give 0
 * or null for an absent field, and CreateDeckRecipeTextMasterRawEntry writes a whole row once its
 * strings are in the builder.
 */
namespace Mana.Dao.MasterData
{

using FlatBuffers;

public sealed class DeckRecipeTextMasterRawEntry : Table
{
  public DeckRecipeTextMasterRawEntry() { }

  public static DeckRecipeTextMasterRawEntry GetRootAsDeckRecipeTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsDeckRecipeTextMasterRawEntry(_bb, new DeckRecipeTextMasterRawEntry()); }
  public static DeckRecipeTextMasterRawEntry GetRootAsDeckRecipeTextMasterRawEntry(ByteBuffer _bb, DeckRecipeTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public DeckRecipeTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Each vtable slot is 4 plus twice the field index: ID is field 0 at slot 4, and Url is field 4
  /// at slot 12.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  public string Name { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  public string Title { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
  public string Description { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }
  public string Url { get { int o = __offset(12); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Touches every field, decoding each string; the values are not kept.
  /// </summary>
  public override void Verify()
  {
    var _ID = ID;
    var _Name = Name;
    var _Title = Title;
    var _Description = Description;
    var _Url = Url;

  }

  public static int CreateDeckRecipeTextMasterRawEntry(FlatBufferBuilder builder,
    uint ID = 0,
    int Name = 0,
    int Title = 0,
    int Description = 0,
    int Url = 0) {
    // Five slots are reserved, and fields are added from Url down to ID.
    builder.StartObject(5);
    DeckRecipeTextMasterRawEntry.AddUrl(builder, Url);
    DeckRecipeTextMasterRawEntry.AddDescription(builder, Description);
    DeckRecipeTextMasterRawEntry.AddTitle(builder, Title);
    DeckRecipeTextMasterRawEntry.AddName(builder, Name);
    DeckRecipeTextMasterRawEntry.AddID(builder, ID);
    return DeckRecipeTextMasterRawEntry.EndDeckRecipeTextMasterRawEntry(builder);
  }

  public static void StartDeckRecipeTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(5); }
  /// <summary>
  /// An ID of 0 equals the default and is not written; readers report it as 0 anyway.
  /// </summary>
  public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  /// <summary>
  /// Each string offset must come from the same builder and be made before StartObject; an offset
  /// of 0 leaves the field absent, and it is read as null.
  /// </summary>
  public static void AddName(FlatBufferBuilder builder, int NameOffset) { builder.AddOffset(1, NameOffset, 0); }
  public static void AddTitle(FlatBufferBuilder builder, int TitleOffset) { builder.AddOffset(2, TitleOffset, 0); }
  public static void AddDescription(FlatBufferBuilder builder, int DescriptionOffset) { builder.AddOffset(3, DescriptionOffset, 0); }
  public static void AddUrl(FlatBufferBuilder builder, int UrlOffset) { builder.AddOffset(4, UrlOffset, 0); }
  public static int EndDeckRecipeTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};

}
