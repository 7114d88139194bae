using System.Linq;

namespace Mana.Model.Battle
{
    /// <summary> 対象のフィールドの領域。 </summary>
    public class TargetFieldArea
    {
        /// <summary> Initializes a new instance of the <see cref="Mana.Model.Battle.TargetFieldArea"/> class. </summary>
        public TargetFieldArea() { }

        /// <summary> Initializes a new instance of the <see cref="Mana.Model.Battle.TargetFieldArea"/> class.
        /// 複数の可能性がある場合はこちらを推奨します。 </summary>
        public TargetFieldArea(uint[] fieldIndexes, uint targetSideUserId)
        {
            // The array is stored by reference rather than copied.
            this.FieldIndexes = fieldIndexes;
            this.TargetSideUserId = targetSideUserId;
        }

        /// <summary> Initializes a new instance of the <see cref="Mana.Model.Battle.TargetFieldArea"/> class.
        /// 単一の場合はこちらを推奨します。 </summary>
        public TargetFieldArea(uint fieldIndex, uint targetSideUserId) : this(new uint[] { fieldIndex }, targetSideUserId) { }

        /// <summary>対象のフィールド番号の配列。</summary>
        public uint[] FieldIndexes { set; get; }

        /// <summary>対象のフィールドを持つユーザのID。</summary>
        public uint TargetSideUserId { set; get; }

        /// <summary> フィールド番号が一つであることを確信しているときに使う、フィールド番号を返す。 </summary>
        public uint GetSingleFieldIndex() { return FieldIndexes.Single(); }

        #region ToString

        public override string ToString()
        {
            return string.Format("[TargetField: FieldIndexes={0}, TargetSideUserId={1}]",
                                                                       (string.Join(",", FieldIndexes.Select(index => index.ToString()).ToArray())),
                                                                       TargetSideUserId.ToString());
        }

        #endregion

        /// <summary> FieldIndexesを更新する。 </summary>
        public void UpdateFieldIndexes(uint fieldIndex)
        {
            // The array grows by one element and is kept sorted in ascending order. For example,
            // {1, 4} plus 2 gives {1, 2, 4}. This method does not check for duplicates;
            // AddTargetFieldIndex checks before calling it.
            uint[] newFieldIndexes = new uint[FieldIndexes.Length + 1];
            System.Array.Copy(FieldIndexes, newFieldIndexes, FieldIndexes.Length);

            newFieldIndexes[FieldIndexes.Length] = fieldIndex;

            // Because of this sort, FieldIndexes follows slot order, not the order in which
            // indexes were added.
            System.Array.Sort(newFieldIndexes);

            this.FieldIndexes = newFieldIndexes;
        }

    }
}
