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
/// Root table of the localization data. Field index 0 is a vector of offsets to
/// UILocalizationTextMasterRawEntry tables.
/// </summary>
public sealed class UILocalizationTextMasterRaw : Table {
  public static UILocalizationTextMasterRaw GetRootAsUILocalizationTextMasterRaw(ByteBuffer _bb) { return GetRootAsUILocalizationTextMasterRaw(_bb, new UILocalizationTextMasterRaw()); }
  public static UILocalizationTextMasterRaw GetRootAsUILocalizationTextMasterRaw(ByteBuffer _bb, UILocalizationTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public UILocalizationTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  /// <summary>
  /// Allocates a new entry on every call; in loops, the two-argument overload can reuse one object.
  /// </summary>
  public UILocalizationTextMasterRawEntry GetEntries(int j) { return GetEntries(new UILocalizationTextMasterRawEntry(), j); }
  /// <summary>
  /// Each vector element is a 4-byte relative offset, so element j sits at the vector start plus
  /// j*4, and __indirect follows it to the entry table. j must be from 0 to EntriesLength-1, and
  /// null is returned when the vector is absent.
  /// </summary>
  public UILocalizationTextMasterRawEntry GetEntries(UILocalizationTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  /// <summary>
  /// 0 when the vector was not written, so loops over it run zero times.
  /// </summary>
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

  /// <summary>
  /// Verifies each present entry in vector order.
  /// </summary>
  public override void Verify() {
    for (var i = 0; i < EntriesLength; ++i) {
      var entry = GetEntries(i);
      if (entry != null) {
        entry.Verify();
      }
    }
  }

  public static int CreateUILocalizationTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    builder.StartObject(1);
    AddEntries(builder, Entries);
    return EndUILocalizationTextMasterRaw(builder);
  }

  public static void StartUILocalizationTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1); }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  /// <summary>
  /// The builder writes back to front, so adding from the last element to the first leaves the
  /// elements in data order. Each int must be the offset of an entry table that is already
  /// finished.
  /// </summary>
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (var i = data.Length - 1; i >= 0; --i) builder.AddOffset(data[i]); return builder.EndVector(); }
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndUILocalizationTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};
}
