/*
 * Draws a filtered card for one user. _Execute gathers the library indexes whose card passes
 * _Fits, picks one of them with the battle's InternalRandom, removes that card from the library
 * and tries to put it in the hand. The alliance helper is built once per run and shared by every
 * _Fits call. The result reports the outcome (no draw, normal draw or over-limit draw) with the
 * card, its new sequential id and the number of cards left in the library.
 */
using System.Collections.Generic;
using System.Linq;
using Mana.Model.Battle.Command.Util;
using Mana.Model.Card;

namespace Mana.Model.Battle.Command
{
    /// <summary>
    /// Takes one card that fits the filters (card types, tribes, a parameter comparison, an
    /// alliance) from the target user's library, picked at random, and puts it in the hand; with
    /// a full hand the card is lost. Without a fitting card nothing is taken.
    /// </summary>
    public class AddCardCommand : LogicCommandBase
    {
        private readonly AddCardCommandBuildInfo _buildInfo;

        public AddCardCommand(CommandBuildInfo commandBuildInfo) : base(commandBuildInfo)
        {
            _buildInfo = (AddCardCommandBuildInfo)commandBuildInfo;
        }

        protected override LogicCommandResultInfo _Execute()
        {
            var user = _battleInfo.GetUserByUserId(_battleTargetInfo.GetSingleTargetUserId());
            // A TargetAllianceId of 0 means no alliance filter, and _Fits then passes every
            // alliance.
            var alliance = _buildInfo.TargetAllianceId == 0
                ? null
                : new LogicCommandUtilAlliance(_battleInfo, _commandSource, _buildInfo.TargetAllianceId);
            // Indexes are collected instead of cards so that the picked card can be removed from
            // the library by its position.
            List<int> fittingIndexes = Enumerable.Range(0, user.CardInfoListInLibrary.Count)
                .Where(index => _Fits(user.CardInfoListInLibrary[index], alliance))
                .ToList();

            var addResult = AddCardCommandResultData.AddResultType.NoDraw;
            CardInfo addCardInfo = null;
            uint seqId = 0;
            if (fittingIndexes.Count > 0)
            {
                int index = fittingIndexes[_battleInfo.InternalRandom.Next(0, fittingIndexes.Count)];
                // The card leaves the library before the hand check, so with a full hand it ends
                // up in neither place.
                addCardInfo = user.RemoveCard(index);
                // A sequential id is taken for every drawn card, even one lost to a full hand;
                // with no draw the id stays 0 and the card stays null.
                seqId = _battleInfo.GetSequentialCardID(user.UserId);
                if (user.CanAddCardToHand())
                {
                    user.AddCardToHand(addCardInfo);
                    addResult = AddCardCommandResultData.AddResultType.NormalDraw;
                }
                else
                {
                    addResult = AddCardCommandResultData.AddResultType.LimitOverDraw;
                }
            }
            var resultData = new AddCardCommandResultData(_commandName, _commandSource, _battleInfo, _battleTargetInfo,
                addResult, addCardInfo, seqId, user.RemainingCardNumInLibrary());
            return new LogicCommandResultInfo(resultData, false);
        }

        private bool _Fits(CardInfo cardInfo, LogicCommandUtilAlliance alliance)
        {
            // A card fits only if it passes every filter, and a null type list, no tribe models or
            // a null condition leaves that filter open. Example: tribe model 1 is set and model 2
            // is null, so one id is collected and only cards of that tribe fit.
            if (_buildInfo.AddCardTypeList != null && !_buildInfo.AddCardTypeList.Contains(cardInfo.CardType))
            {
                return false;
            }
            var tribeIds = new[] { _buildInfo.CardTribeModel1, _buildInfo.CardTribeModel2 }.Where(model => model != null).Select(model => model.ID).ToList();
            if (tribeIds.Count > 0 && !tribeIds.Contains(cardInfo.TribeId))
            {
                return false;
            }
            if (_buildInfo.CompareReferenceCondition != null && !_buildInfo.CompareReferenceCondition.SatisfiesCondition(cardInfo))
            {
                return false;
            }
            return alliance == null || alliance.SatisfiesAllianceCondition(cardInfo.AllianceId);
        }
    }
}
