/*
 * Holds the outcome of a card-add command for the view: which of three add results occurred, the
 * card involved, a sequence id and how many cards remain in the library.
 */
using Mana.Model.Battle.BattleLog;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    public class AddCardCommandResultData : LogicResultData
    {
        public enum AddResultType
        {
            NormalDraw,
            LimitOverDraw,
            NoDraw,
        }

        /// <summary>
        /// Only the constructor sets the four values; the setters are private, so the record cannot
        /// change after it is built.
        /// </summary>
        public AddCardCommandResultData(string skillName, CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, AddResultType addResult, CardInfo addCardInfo, uint seqId, int remainingCardNumInLibrary)
            : base(skillName, commandSource, battleInfo, battleTargetInfo)
        {
            AddResult = addResult;
            AddCardInfo = addCardInfo;
            SeqId = seqId;
            RemainingCardNumInLibrary = remainingCardNumInLibrary;
        }

        public AddResultType AddResult { get; private set; }
        public CardInfo AddCardInfo { get; private set; }
        public int RemainingCardNumInLibrary { get; private set; }
        public uint SeqId { get; private set; }
    }
}
