using System.Collections.Generic;
using System.Linq;

namespace Mana.Model.Battle.Helper
{
    /// <summary>
    /// Geometry of a user's field: Config.FIELD_CARD_ROW rows of Config.FIELD_CARD_COLUMN cells,
    /// numbered row by row (index = row * columns + column). Row 0 is the forward row, the one
    /// facing the opponent. The two fields face each other, so column c of one user is across from
    /// column (columns - 1 - c) of the other.
    /// </summary>
    public static class FieldIndexHelper
    {
        private static uint _Columns { get { return (uint)Config.FIELD_CARD_COLUMN; } }
        private static uint _Rows { get { return (uint)Config.FIELD_CARD_ROW; } }

        public static uint GetColumnIndex(uint fieldIndex)
        {
            return fieldIndex % _Columns;
        }

        public static uint GetRowIndex(uint fieldIndex)
        {
            return fieldIndex / _Columns;
        }

        public static bool IsForward(uint fieldIndex)
        {
            return GetRowIndex(fieldIndex) == 0;
        }

        public static bool IsRear(uint fieldIndex)
        {
            return GetRowIndex(fieldIndex) == _Rows - 1;
        }

        /// <summary>
        /// The column of the other user's field that is across from this cell.
        /// </summary>
        public static uint GetAxisymmetricColumnIndex(uint fieldIndex)
        {
            return (_Columns - 1) - GetColumnIndex(fieldIndex);
        }

        public static List<uint> GetAreaFieldIndexList()
        {
            return Enumerable.Range(0, (int)(_Rows * _Columns)).Select(index => (uint)index).ToList();
        }

        public static List<uint> GetColumnFieldIndexListByColumnIndex(uint columnIndex)
        {
            return Enumerable.Range(0, (int)_Rows).Select(row => (uint)row * _Columns + columnIndex).ToList();
        }

        public static List<uint> GetRowFieldIndexListByRowIndex(uint rowIndex)
        {
            return Enumerable.Range(0, (int)_Columns).Select(column => rowIndex * _Columns + (uint)column).ToList();
        }

        /// <summary>
        /// The cell of the same column in the other row (from the rear row the forward cell, from
        /// the forward row the rear cell).
        /// </summary>
        public static uint GetForwardFieldIndex(uint fieldIndex, bool isSameColumn)
        {
            uint column = GetColumnIndex(fieldIndex);
            uint row = GetRowIndex(fieldIndex);
            uint otherRow = row == 0 ? _Rows - 1 : row - 1;
            return otherRow * _Columns + column;
        }

        /// <summary>
        /// The cell to the left as the field's owner sees it; the same index at the left edge.
        /// </summary>
        public static uint GetLeftFieldIndex(uint fieldIndex)
        {
            return GetColumnIndex(fieldIndex) > 0 ? fieldIndex - 1 : fieldIndex;
        }

        /// <summary>
        /// The cell to the right as the field's owner sees it; the same index at the right edge.
        /// </summary>
        public static uint GetRightFieldIndex(uint fieldIndex)
        {
            return GetColumnIndex(fieldIndex) < _Columns - 1 ? fieldIndex + 1 : fieldIndex;
        }

        /// <summary>
        /// Whether the cell is at the left edge as the self user sees it (the opponent's field is
        /// mirrored).
        /// </summary>
        public static bool IsLeftColumnEdge(uint fieldIndex, bool isSelfField)
        {
            return GetColumnIndex(fieldIndex) == (isSelfField ? 0 : _Columns - 1);
        }

        public static bool IsRightColumnEdge(uint fieldIndex, bool isSelfField)
        {
            return GetColumnIndex(fieldIndex) == (isSelfField ? _Columns - 1 : 0);
        }

        /// <summary>
        /// The cells next to this one: left, right, and the other row of the same column.
        /// </summary>
        public static List<uint> GetAdjacentFieldIndexList(uint fieldIndex, bool includeSelf)
        {
            var list = new List<uint>();
            if (includeSelf)
            {
                list.Add(fieldIndex);
            }
            if (GetLeftFieldIndex(fieldIndex) != fieldIndex)
            {
                list.Add(GetLeftFieldIndex(fieldIndex));
            }
            if (GetRightFieldIndex(fieldIndex) != fieldIndex)
            {
                list.Add(GetRightFieldIndex(fieldIndex));
            }
            uint row = GetRowIndex(fieldIndex);
            if (row > 0)
            {
                list.Add(fieldIndex - _Columns);
            }
            if (row < _Rows - 1)
            {
                list.Add(fieldIndex + _Columns);
            }
            return list;
        }
    }
}
