/*
 * Holds one manual-AI entry: the AI logic ID it belongs to, a turn number, an action type, a card
 * ID, a field index, a drop target, a choice side and target, a choice index and a generic value.
 * Nothing here ties AILogicId to ID, so several records can carry the same AILogicId, each with
 * its own ID.
 */
using UniRx;
using Mana.Model.Battle;

namespace Mana.Model.MasterData
{
    public class CpuManualAIModel
    {
        public CpuManualAIModel()
        {
        }

        /// <summary>
        /// Indices, the turn number and the value are plain ints stored as given. Nothing keeps
        /// FieldIndex or ChoiceIndex non-negative.
        /// </summary>
        public CpuManualAIModel(uint id, uint aILogicId, int turnNum, ManualAIType manualAIType, uint cardId, int fieldIndex, ManualAIDropTargetType dropTargetType, ManualAIChoiceSideType choiceSideType, ManualAIChoiceTargetType choiceTargetType, int choiceIndex, int value)
        {
            ID = id;
            AILogicId = aILogicId;
            TurnNum = turnNum;
            ManualAIType = manualAIType;
            CardId = cardId;
            FieldIndex = fieldIndex;
            DropTargetType = dropTargetType;
            ChoiceSideType = choiceSideType;
            ChoiceTargetType = choiceTargetType;
            ChoiceIndex = choiceIndex;
            Value = value;
        }

        public uint ID
        {
            get;
            private set;
        }

        public uint AILogicId
        {
            get;
            private set;
        }

        public int TurnNum
        {
            get;
            private set;
        }

        public ManualAIType ManualAIType
        {
            get;
            private set;
        }

        public uint CardId
        {
            get;
            private set;
        }

        public int FieldIndex
        {
            get;
            private set;
        }

        public ManualAIDropTargetType DropTargetType
        {
            get;
            private set;
        }

        public ManualAIChoiceSideType ChoiceSideType
        {
            get;
            private set;
        }

        public ManualAIChoiceTargetType ChoiceTargetType
        {
            get;
            private set;
        }

        public int ChoiceIndex
        {
            get;
            private set;
        }

        public int Value
        {
            get;
            private set;
        }
    }
}
