/*
 * Describes one target cell, used where the target is known to be a single cell. It records
 * whether the cell is a field cell or the guardian, the owning user id and a field index. All
 * three are set once in the constructor and have private setters, so the object cannot change
 * afterwards.
 */
namespace Mana.Model.Battle
{
    /// <summary>
    /// <para>対象となるCellが一つであることが確定している場合、TargetCellを使用</para>
    /// </summary>
    public class TargetCell
    {

        public enum TargetType
        {
            /// <summary>フィールド</summary>
            Field,
            /// <summary>守護獣</summary>
            Guardian,
        }

        /// <param name="type"><para>TargetType</para><para>Field or Guardian</para></param>
        /// <param name="userId">対象のユーザID</param>
        /// <param name="fieldIndex">対象のフィールドindex</param>
        public TargetCell(TargetType type, uint userId, int fieldIndex)
        {
            // The values are stored without validation. FieldIndex is an int here, while
            // TargetFieldArea uses uint indexes.
            this.Type = type;
            this.UserId = userId;
            this.FieldIndex = fieldIndex;
        }


        /// <summary>対象区分(場地 or 守護獣)</summary>
        public TargetType Type { get; private set; }

        /// <summary>対象のユーザID</summary>
        public uint UserId { get; private set; }

        /// <summary>対象のフィールドindex</summary>
        public int FieldIndex { get; private set; }
    }
}
