/*
 * Carries the inputs for an AddCard command: the card types to add, two tribe models, a comparison
 * condition and a target alliance id. The base class receives the shared battle data together with
 * the name of CommandType.AddCard, a group id of 0 and an optional follow-up function.
 */
using System.Collections.Generic;
using Mana.Model.Card;
using Mana.Model.MasterData;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Its constructor fills in the card types, tribes, condition and alliance; the protected setters
    /// let only this class or its subclasses change them.
    /// </summary>
    public class AddCardCommandBuildInfo : CommandBuildInfo
    {
        /// <summary>
        /// The list is stored by reference, so later changes to the caller's list also show through
        /// AddCardTypeList. followingFunc defaults to null and is handed to the base unchanged.
        /// </summary>
        public AddCardCommandBuildInfo(CommandSource commandSource, BattleInfo battleInfo, BattleTargetInfo battleTargetInfo, BattleLog.BattleLogData battleLogData,
            List<CardType> addCardTypeList, CardTribeModel cardTribeModel1, CardTribeModel cardTribeModel2, CompareReferenceCondition compareReferenceCondition,
            uint targetAllianceId, System.Func<LogicCommandResultInfo, ILogicCommand> followingFunc = null)
            : base(commandSource, CommandType.AddCard.ToString(), battleInfo, battleTargetInfo, 0, battleLogData, followingFunc)
        {
            AddCardTypeList = addCardTypeList;
            CardTribeModel1 = cardTribeModel1;
            CardTribeModel2 = cardTribeModel2;
            CompareReferenceCondition = compareReferenceCondition;
            TargetAllianceId = targetAllianceId;
        }


        public List<CardType> AddCardTypeList { get; protected set; }
        public CardTribeModel CardTribeModel1 { get; protected set; }
        public CardTribeModel CardTribeModel2 { get; protected set; }
        public CompareReferenceCondition CompareReferenceCondition { get; protected set; }
        public uint TargetAllianceId { get; protected set; }
    }
}
