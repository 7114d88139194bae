/// <summary>
/// Flatbuffersによってバイナリから生成されるクラスの雛形です。通常はコンバータが生成しますが、
/// 本クラスは予めFlatBufferCompilerで生成してあり、リポジトリに保存しています。
/// 未開発領域発見によるTutorialBattleAnimationTextEntryのEntry型構造の修正に伴い、
/// FlatBufferCompilerの導入が行われるまでのギャップクラスの役割を果たします。
/// 修正を行う場合は\Libraries\Scripts\Realtime\Plugins\Protocol\csbinding.exeを用いて生成してください。
/// windowsバイナリが付属しています。現時点ではUnixバイナリは保存していませんが導入は可能であるはずです。
/// </summary>

namespace Mana.Dao.MasterData{
/// <summary>
/// Read-only view of one entry table inside a FlatBuffers byte buffer. It keeps only the buffer and
/// the table's start position, and every property decodes its field from the buffer on each access.
/// </summary>
public sealed class TutorialBattleAnimationTextMasterRawEntry : FlatBuffers.Table {
  public TutorialBattleAnimationTextMasterRawEntry() { }

  public static TutorialBattleAnimationTextMasterRawEntry GetRootAsTutorialBattleAnimationTextMasterRawEntry(FlatBuffers.ByteBuffer _bb) { return GetRootAsTutorialBattleAnimationTextMasterRawEntry(_bb, new TutorialBattleAnimationTextMasterRawEntry()); }
  /// <summary>
  /// The four bytes at the buffer's Position hold the distance to the root table, so adding
  /// Position gives the table's absolute start. For example, Position 8 with a stored 24 places the
  /// table at 32. Passing an existing obj reuses it instead of allocating a new one.
  /// </summary>
  public static TutorialBattleAnimationTextMasterRawEntry GetRootAsTutorialBattleAnimationTextMasterRawEntry(FlatBuffers.ByteBuffer _bb, TutorialBattleAnimationTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TutorialBattleAnimationTextMasterRawEntry __init(int _i, FlatBuffers.ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// __offset returns 0 when the field was not written, and then ID reads as 0. Slot 4 is field
  /// index 0; field index k uses slot 4 + 2k, which matches the Add methods below.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  /// <summary>
  /// The text fields use slots 6 to 16 for field indices 1 to 6. An absent field gives null, and
  /// each access decodes a new string.
  /// </summary>
  public string ViewMainText1 { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  public string ViewSubText1 { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }
  public string ViewMainText2 { get { int o = __offset(10); return o != 0 ? __string(o + bb_pos) : null; } }
  public string ViewSubText2 { get { int o = __offset(12); return o != 0 ? __string(o + bb_pos) : null; } }
  public string ViewMainText3 { get { int o = __offset(14); return o != 0 ? __string(o + bb_pos) : null; } }
  public string ViewSubText3 { get { int o = __offset(16); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Reads every field once, so each vtable lookup and string decode runs; the values are
  /// discarded.
  /// </summary>
  public override void Verify() {
    uint ____ID = ID;
    string ____ViewMainText1 = ViewMainText1;
    string ____ViewSubText1 = ViewSubText1;
    string ____ViewMainText2 = ViewMainText2;
    string ____ViewSubText2 = ViewSubText2;
    string ____ViewMainText3 = ViewMainText3;
    string ____ViewSubText3 = ViewSubText3;
  }

  /// <summary>
  /// Takes offsets of strings already created in the same builder, since a table cannot be started
  /// while a string is being written. An offset or ID of 0 leaves that field out, and later reads
  /// return null or 0 for it.
  /// </summary>
  public static int CreateTutorialBattleAnimationTextMasterRawEntry(FlatBuffers.FlatBufferBuilder builder,
      uint ID = 0,
      int ViewMainText1 = 0,
      int ViewSubText1 = 0,
      int ViewMainText2 = 0,
      int ViewSubText2 = 0,
      int ViewMainText3 = 0,
      int ViewSubText3 = 0) {
    // Seven slots, one for each field index from 0 to 6; the count has to cover the highest index
    // used.
    builder.StartObject(7);
    AddViewSubText3(builder, ViewSubText3);
    AddViewMainText3(builder, ViewMainText3);
    AddViewSubText2(builder, ViewSubText2);
    AddViewMainText2(builder, ViewMainText2);
    AddViewSubText1(builder, ViewSubText1);
    AddViewMainText1(builder, ViewMainText1);
    AddID(builder, ID);
    return EndTutorialBattleAnimationTextMasterRawEntry(builder);
  }

  public static void StartTutorialBattleAnimationTextMasterRawEntry(FlatBuffers.FlatBufferBuilder builder) { builder.StartObject(7); }
  public static void AddID(FlatBuffers.FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  public static void AddViewMainText1(FlatBuffers.FlatBufferBuilder builder, int ViewMainText1Offset) { builder.AddOffset(1, ViewMainText1Offset, 0); }
  public static void AddViewSubText1(FlatBuffers.FlatBufferBuilder builder, int ViewSubText1Offset) { builder.AddOffset(2, ViewSubText1Offset, 0); }
  public static void AddViewMainText2(FlatBuffers.FlatBufferBuilder builder, int ViewMainText2Offset) { builder.AddOffset(3, ViewMainText2Offset, 0); }
  public static void AddViewSubText2(FlatBuffers.FlatBufferBuilder builder, int ViewSubText2Offset) { builder.AddOffset(4, ViewSubText2Offset, 0); }
  public static void AddViewMainText3(FlatBuffers.FlatBufferBuilder builder, int ViewMainText3Offset) { builder.AddOffset(5, ViewMainText3Offset, 0); }
  public static void AddViewSubText3(FlatBuffers.FlatBufferBuilder builder, int ViewSubText3Offset) { builder.AddOffset(6, ViewSubText3Offset, 0); }
  /// <summary>
  /// EndObject writes the vtable and returns this table's offset. The caller then hands it to a
  /// parent vector or finishes the buffer with it.
  /// </summary>
  public static int EndTutorialBattleAnimationTextMasterRawEntry(FlatBuffers.FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};
}
