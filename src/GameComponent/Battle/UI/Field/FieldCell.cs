/*
 * Marks one field slot as a drop target. It exposes its slot index set in the Inspector, whether
 * the slot is on our side, and its area candidate. GetTargetType reports FieldCell, which lets
 * drop handling tell this target apart from others.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mana.GameComponent.Battle.UI.Field
{
    public class FieldCell : GameBehaviour, IDroppedTarget
    {
        enum _TargetCandidateFrontAnimationTrigger
        {
            ActiveStart,

            SelectStart,
            SelectToActive,
            SelectEnd
        }

        [SerializeField]
        private uint _fieldIndex;

        [SerializeField]
        private bool _isSelfField;

        [SerializeField]
        private FieldAreaCandidate _cellAreaTargetCandidate;

        public uint FieldIndex
        {
            get { return _fieldIndex; }
        }

        /// <summary>
        /// 自身のフィールドかどうか
        /// </summary>
        public bool IsSelfField
        {
            get { return _isSelfField; }
        }

        public FieldAreaCandidate TargetCandidate
        {
            get { return _cellAreaTargetCandidate; }
        }

        public DroppedTargetType GetTargetType()
        {
            return DroppedTargetType.FieldCell;
        }
    }
}
