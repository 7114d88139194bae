/*
 * Gives a root-table view and builder for the tutorial battle animation text master in FlatBuffers
 * form. The root holds a single vector of row tables, read through GetEntries and EntriesLength
 * and written through the static builder methods. Reading resolves the vector field through the
 * vtable each time and reports zero rows, or null, when the field is absent.
 */
using MIDEFEN.Repository;
using FlatBuffers;

namespace Mana.Dao.MasterData
{
public sealed class TutorialBattleAnimationTextMasterRaw : Table {
  public static TutorialBattleAnimationTextMasterRaw GetRootAsTutorialBattleAnimationTextMasterRaw(ByteBuffer _bb) { return GetRootAsTutorialBattleAnimationTextMasterRaw(_bb, new TutorialBattleAnimationTextMasterRaw()); }
  /// <summary>
  /// The first four bytes at the buffer position give the root table's offset from that position.
  /// </summary>
  public static TutorialBattleAnimationTextMasterRaw GetRootAsTutorialBattleAnimationTextMasterRaw(ByteBuffer _bb, TutorialBattleAnimationTextMasterRaw obj) { return (obj.__init(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public TutorialBattleAnimationTextMasterRaw __init(int _i, ByteBuffer _bb) { bb_pos = _i; bb = _bb; return this; }

  public TutorialBattleAnimationTextMasterRawEntry GetEntries(int j) { return GetEntries(new TutorialBattleAnimationTextMasterRawEntry(), j); }
  public TutorialBattleAnimationTextMasterRawEntry GetEntries(TutorialBattleAnimationTextMasterRawEntry obj, int j) { int o = __offset(4); return o != 0 ? obj.__init(__indirect(__vector(o) + j * 4), bb) : null; }
  /// <summary>
  /// Zero when the root has no entries field, so Verify and callers loop zero times.
  /// </summary>
  public int EntriesLength { get { int o = __offset(4); return o != 0 ? __vector_len(o) : 0; } }

    public override void Verify()
    {
        for (int i = 0; i < EntriesLength; ++i)
        {
            var entry = GetEntries(i);

            if (entry != null)
            {
                entry.Verify();
            }
        }
    }

  public static int CreateTutorialBattleAnimationTextMasterRaw(FlatBufferBuilder builder,
      int Entries = 0) {
    // Declares one field slot; passing 0 for Entries leaves the vector out, and it reads back as
    // zero rows.
    builder.StartObject(1);
    TutorialBattleAnimationTextMasterRaw.AddEntries(builder, Entries);
    return TutorialBattleAnimationTextMasterRaw.EndTutorialBattleAnimationTextMasterRaw(builder);
  }

  public static void StartTutorialBattleAnimationTextMasterRaw(FlatBufferBuilder builder) { builder.StartObject(1);                         }
  public static void AddEntries(FlatBufferBuilder builder, int EntriesOffset) { builder.AddOffset(0, EntriesOffset, 0); }
  public static int CreateEntriesVector(FlatBufferBuilder builder, int[] data) { builder.StartVector(4, data.Length, 4); for (int i = data.Length - 1; i >= 0; i--) builder.AddOffset(data[i]); return builder.EndVector(); }
  /// <summary>
  /// Pairs with the builder's EndVector after the caller pushes numElems offsets, last element
  /// first.
  /// </summary>
  public static void StartEntriesVector(FlatBufferBuilder builder, int numElems) { builder.StartVector(4, numElems, 4); }
  public static int EndTutorialBattleAnimationTextMasterRaw(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return o;
  }
};


}
