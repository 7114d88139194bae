/*
 * Removes up to _removeCardNum cards from the single target user's library, one card per pass.
 * Each pass takes the first card, scanning from index 0, that passes SatisfiesCondition: matching
 * card type, no shared CardStatusId with an already removed card unless duplicates are allowed,
 * and the reference comparison. Removed cards build up in _removedCardInfoList, which is also the
 * set the duplicate check reads. The result carries the library count left over and that same
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command {
    public class RemoveCardFromDeckCommand : LogicCommandBase {
        private uint _removeCardNum;
        private CardType _cardType;
        private CompareReferenceCondition.ReferenceType _compareReferenceType;
        private CompareReferenceCondition.CompareType _compareType;
        private int _compareValue;
        private bool _isAllowDuplicate;
        /// <summary>
        /// Allocated once per instance in the constructor; it is both the output list and the
        /// duplicate-check set.
        /// </summary>
        private List<CardInfo> _removedCardInfoList;

        public RemoveCardFromDeckCommand (CommandBuildInfo commandBuildInfo) : base (commandBuildInfo) {
            var buildInfo = (RemoveCardFromDeckCommandBuildInfo) commandBuildInfo;
            _removeCardNum = buildInfo.RemoveCardNum;
            _cardType = buildInfo.CardType;
            _compareType = buildInfo.CompareType;
            _compareValue = buildInfo.CompareValue;
            _compareReferenceType = buildInfo.ReferenceType;
            _isAllowDuplicate = buildInfo.IsAllowDuplicate;
            _removedCardInfoList = new List<CardInfo>();
        }

        protected override LogicCommandResultInfo _Execute () {
            var childQueue = new Queue<ILogicCommand>();

            uint targetUserId = _battleTargetInfo.GetSingleTargetUserId();
            BattleUser targetUser = _battleInfo.GetUserByUserId(targetUserId);

            // Each pass removes at most one card. The loop only stops early on an empty library,
            // so a pass that finds no match simply does nothing. Example: a count of 3 with only
            // one qualifying card removes one card and then makes two passes that remove nothing.
            for (uint i = 0; i < _removeCardNum; i ++) {
                
                if (!targetUser.IsRemainingCardInLibrary()) {
                    break;
                }
                
                //山札からcardTypeに該当するカードを抽出する
                var indexOfCardWhichFitConditionInLibrary = -1;
                
                // Rescanning from the top on every pass means each removal takes the earliest
                // qualifying card still in the library.
                for (var libraryIndex = 0; libraryIndex < targetUser.CardInfoListInLibrary.Count; libraryIndex++) {

                    if (SatisfiesCondition(targetUser.CardInfoListInLibrary[libraryIndex])) {
                        indexOfCardWhichFitConditionInLibrary = libraryIndex;
                        break;
                    }
                }

                if (indexOfCardWhichFitConditionInLibrary >= 0) {
                    // The CardInfo returned by RemoveCard is what gets recorded and later checked
                    // for duplicates.
                    var aCardInfo = targetUser.RemoveCard(indexOfCardWhichFitConditionInLibrary);
                    _removedCardInfoList.Add(aCardInfo);
                }
            }

            // The library count is read after all removals.
            var removeCardCommandResultData = new RemoveCardFromDeckCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo, targetUser.RemainingCardNumInLibrary(), _removedCardInfoList);

            return new LogicCommandResultInfo(removeCardCommandResultData, childQueue, false);
        }

        private bool SatisfiesCondition (CardInfo cardInfo) {
            // Checks run in order: card type, then duplicates, then the reference comparison; the
            // first failure returns false.
            if (cardInfo.CardType != _cardType) {
                return false;
            }

            // Example: with duplicates disallowed, once a card with status id 7 is removed, any
            // later card with id 7 is skipped and the scan moves on.
            if (!_isAllowDuplicate && _removedCardInfoList.Any(c => c.CardStatusId == cardInfo.CardStatusId)) {
                return false;
            }

            // A new condition is built for each card checked, with the enum settings passed as
            // ints.
            var condition = new CompareReferenceCondition((int) _compareReferenceType, _compareValue, (int) _compareType);
            var result = condition.SatisfiesCondition(cardInfo);
            if (result) {
                return true;
            }
            return false;
        }
    }
    public class RemoveCardFromDeckCommandResultData : LogicResultData {

        public int LibraryCardNum;
        public List<CardInfo> CardInfoList;

        public RemoveCardFromDeckCommandResultData (
            string skillName,
            CommandSource commandSource,
            BattleInfo battleInfo,
            BattleTargetInfo battleTargetInfo,
            int libraryCardNum,
            List<CardInfo> cardInfoList
            ) : base (skillName, commandSource, battleInfo, battleTargetInfo) {
            this.LibraryCardNum = libraryCardNum;
            this.CardInfoList = cardInfoList;
        }
    }
}
