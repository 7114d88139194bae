/// <summary>
/// Flatbuffersによってバイナリから生成されるクラスの雛形です。通常はコンバータが生成しますが、
/// 本クラスは予めFlatBufferCompilerで生成してあり、リポジトリに保存しています。
/// 未開発領域発見によるUILocalizationTextEntryのEntry型構造の修正に伴い、
/// FlatBufferCompilerの導入が行われるまでのギャップクラスの役割を果たします。
/// 修正を行う場合は\Libraries\Scripts\Realtime\Plugins\Protocol\csbinding.exeを用いて生成してください。
/// windowsバイナリが付属しています。現時点ではUnixバイナリは保存していませんが導入は可能であるはずです。
/// </summary>

namespace Mana.Dao.MasterData{
using FlatBuffers;

/// <summary>
/// View of one localization entry: ID at field index 0, and the Key and Value strings at indices 1
/// and 2.
/// </summary>
public sealed class UILocalizationTextMasterRawEntry : Table {
  public static UILocalizationTextMasterRawEntry GetRootAsUILocalizationTextMasterRawEntry(ByteBuffer _bb) { return GetRootAsUILocalizationTextMasterRawEntry(_bb, new UILocalizationTextMasterRawEntry()); }
  public static UILocalizationTextMasterRawEntry GetRootAsUILocalizationTextMasterRawEntry(ByteBuffer _bb, UILocalizationTextMasterRawEntry obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public UILocalizationTextMasterRawEntry __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Slot 4 is field index 0; an ID that was not written reads as 0.
  /// </summary>
  public uint ID { get { int o = __offset(4); return o != 0 ? bb.GetUint(o + bb_pos) : (uint)0; } }
  /// <summary>
  /// Slots 6 and 8 are field indices 1 and 2. An absent string reads as null, and each read decodes
  /// a new string.
  /// </summary>
  public string Key { get { int o = __offset(6); return o != 0 ? __string(o + bb_pos) : null; } }
  public string Value { get { int o = __offset(8); return o != 0 ? __string(o + bb_pos) : null; } }

  /// <summary>
  /// Touches each field once; the values are discarded.
  /// </summary>
  public override void Verify() {
    var _e_ID = ID;
    var _e_Key = Key;
    var _e_Value = Value;
  }

  /// <summary>
  /// Key and Value are offsets of strings already created in this builder, and 0 leaves that field
  /// out. Fields are added from the highest index down, and all of them are 4 bytes wide.
  /// </summary>
  public static int CreateUILocalizationTextMasterRawEntry(FlatBufferBuilder builder,
      uint ID = 0,
      int Key = 0,
      int Value = 0) {
    builder.StartObject(3);
    AddValue(builder, Value);
    AddKey(builder, Key);
    AddID(builder, ID);
    return EndUILocalizationTextMasterRawEntry(builder);
  }

  /// <summary>
  /// Manual path: create the strings, call Start, then the Add methods, then End. The 3 must cover
  /// field indices 0 to 2.
  /// </summary>
  public static void StartUILocalizationTextMasterRawEntry(FlatBufferBuilder builder) { builder.StartObject(3); }
  public static void AddID(FlatBufferBuilder builder, uint ID) { builder.AddUint(0, ID, 0); }
  public static void AddKey(FlatBufferBuilder builder, int KeyOffset) { builder.AddOffset(1, KeyOffset, 0); }
  public static void AddValue(FlatBufferBuilder builder, int ValueOffset) { builder.AddOffset(2, ValueOffset, 0); }
  public static int EndUILocalizationTextMasterRawEntry(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};
}
